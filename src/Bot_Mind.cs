/*
 * Turns the bot when a reaction trigger reports it: a first pass steers toward runVector, a second
 * toward runVector2, both through Bot_transform.TurningTo. The level is 3 offline and the gameplay
 * handler's bot level in multiplayer.
 */
using UnityEngine;

public class Bot_Mind : MonoBehaviour {

	public int playerLevel;
	private int crashPoint;
	private int runAwayPoint;
	public int CrashUnit;
	public float speedUnit;
	// Use this for initialization


	void Awake () {
		if(!ServerHandler.instance.multiplayer)
		{
			playerLevel = 3;
		}
		crashPoint = 30 -(playerLevel * CrashUnit);

	}
	
	void Start () {
		if(ServerHandler.instance.multiplayer)
		{
			playerLevel = OBDAVIO_GameplayHandler.Instance.botLevel;
		}
		else
		{
			playerLevel = 3;
		}
	}

	internal void CrashOrNot(bool secondRun, Vector3 runVector, Vector3 crashVector , Vector3 runVector2)
	{
		if(!secondRun)
		{
			// Faster bots get a lower bound; for example, speed 20 with speedUnit 2 gives 60 - 10
			// = 50.
			runAwayPoint = 60 - ((int)(this.GetComponent<Bot_transform>().speed / speedUnit));
			System.Random r = new System.Random();
			int a = r.Next(runAwayPoint);
			this.GetComponent<Bot_transform>().TurningTo(runVector);
		}
		else
		{
			Debug.Log("Run 2");
			this.GetComponent<Bot_transform>().TurningTo(runVector2);
		}
		

	}
}
