using System.Collections;
using UnityEngine;

/// <summary>
/// The nuclear wave. While it moves it closes on the car, offline the player's and online the last
/// player's, at that car's speed plus speedDiff (m/s), starting startBehind metres behind it.
/// Reaching the player's own car is the nuclear blast: GameOver(Explosion).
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
	public float startBehind = 100f;
	private bool moving;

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

	void Update()
	{
		GameObject target = Target();
		if (!isWaveMoving || target == null)
		{
			moving = false;
			return;
		}
		Vector3 position = transform.position;
		if (!moving)
		{
			moving = true;
			position.z = target.transform.position.z - startBehind;
		}
		Rigidbody body = target.GetComponent<Rigidbody>();
		position.z += ((body != null ? body.velocity.z : 0f) + speedDiff) * Time.deltaTime;
		transform.position = position;
		if (position.z < target.transform.position.z)
			return;
		isWaveMoving = false;
		anim.SetInteger("status", 5);
		bool ownCar = !ServerHandler.instance.multiplayer || target.name == ServerHandler.instance.carName;
		if (ownCar)
			OBDAVIO_GameplayHandler.Instance.GameOver(OBDAVIO_GameplayHandler.GameOverState.Explosion);
	}

	/// <summary>
	/// Stops the wave and lets it fall back out of sight.
	/// </summary>
	public IEnumerator TurnOffWave()
	{
		isWaveMoving = false;
		anim.SetInteger("status", 0);
		yield return new WaitForSeconds(1f);
		alarmLights.SetActive(false);
	}
}
