using System.Collections;
using UnityEngine;

/// <summary>
/// The nuclear wave. While it moves it closes on the car, offline the player's and online the last
/// player's: it starts startBehind metres behind that car and runs at the level's speed plus speedDiff
/// (km/h), so a car at the level's speed is caught and a boosted one gets away. It blasts when it reaches
/// the car or when its animator is put in the blast state (status 5); a blast on the player's own car
/// ends the run, GameOver(Explosion). TurnOffWave calls it back.
/// </summary>
public class WaveExplosion : MonoBehaviour
{
	public static WaveExplosion Instance;
	public bool isWaveMoving;
	public int speedDiff;
	public GameObject alarmLights;
	public Animator alarmLightAnim;
	public Animator anim;
	public int lastPlayerId;
	public float startBehind = 30f;
	private bool moving;
	private bool blasted;

	void Awake()
	{
		Instance = this;
	}

	GameObject Target()
	{
		if (!ServerHandler.instance.multiplayer)
			return OBDAVIO_PlayerHandler.Instance != null ? OBDAVIO_PlayerHandler.Instance.gameObject : null;
		GameObject car;
		ServerHandler.instance.playersArray.TryGetValue(lastPlayerId.ToString(), out car);
		return car;
	}

	float LevelSpeed()
	{
		OBDAVIO_GameplayHandler handler = OBDAVIO_GameplayHandler.Instance;
		return handler.levelSpeed[Mathf.Min(handler.gameLevel, handler.levelSpeed.Length - 1)];
	}

	void Update()
	{
		GameObject target = isWaveMoving && !blasted ? Target() : null;
		if (target == null)
		{
			moving = false;
			return;
		}
		Vector3 position = transform.position;
		if (!moving)
		{
			moving = true;
			position.z = target.transform.position.z - startBehind;
			anim.SetInteger("status", 1);
		}
		position.z += (LevelSpeed() + speedDiff) / 3.6f * Time.deltaTime;
		transform.position = position;
		if (position.z >= target.transform.position.z || anim.GetInteger("status") == 5)
			Blast(target);
	}

	void Blast(GameObject target)
	{
		blasted = true;
		anim.SetInteger("status", 5);
		if (!ServerHandler.instance.multiplayer || target.name == ServerHandler.instance.carName)
			OBDAVIO_GameplayHandler.Instance.GameOver(OBDAVIO_GameplayHandler.GameOverState.Explosion);
	}

	/// <summary>
	/// Stops the wave and lets it fall back out of sight.
	/// </summary>
	public IEnumerator TurnOffWave()
	{
		isWaveMoving = false;
		blasted = false;
		anim.SetInteger("status", 0);
		yield return new WaitForSeconds(1f);
		alarmLights.SetActive(false);
	}
}
