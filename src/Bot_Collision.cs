/*
 * Counts down a bot car's health on each hit by a TrafficCar-tagged object, showing heavier smoke
 * as it drops; at zero it flags a bot loss on ServerHandler, freezes time and requests the bot
 * result.
 */
using UnityEngine;
using DG.Tweening;

public class Bot_Collision : MonoBehaviour {


	public GameObject damageSmoke1;
	public GameObject damageSmoke2;
	public GameObject result;
	private int Health  = 6;

	private void OnCollisionEnter(Collision col)
	{
		Debug.Log("OnCollisionEnter");
		if(col.gameObject.tag == "TrafficCar")
		{
			DamageCar();
		}
	}

	public void DamageCar()
	{
		Health--;
		Debug.Log("Health "+ Health);
		// The checks are not exclusive; from 6, the second hit (4) starts light smoke, the fourth
		// (2) swaps to heavy smoke, and the sixth (0) explodes.
		if(Health < 5)
		{
			damageSmoke1.SetActive(true);
			damageSmoke1.GetComponentInChildren<ParticleSystem>().Play(true);
		}
		if(Health < 3)
		{
			damageSmoke1.SetActive(false);
			damageSmoke1.GetComponentInChildren<ParticleSystem>(true).Stop();
			damageSmoke2.SetActive(true);
			damageSmoke2.GetComponentInChildren<ParticleSystem>().Play(true);
		}
		if(Health < 1 || Health == 0)
		{
			ExplosionCar();
		}
	}

	public void ExplosionCar()
	{
		ServerHandler.instance.fromBot = true;
		ServerHandler.instance.botLost = true;
		ServerHandler.instance.kindLoose = 2;
		Time.timeScale = 0f;
		OBDAVIO_GameplayHandler.Instance.resultForBot();
	}
}
