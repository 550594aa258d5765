using UnityEngine;

/// <summary>
/// Gameplay settings asset, loaded from Resources like OBDAVIO_PlayerVehicles.
/// </summary>
public class OBDAVIO_Properties : ScriptableObject
{
	public float timeScale = 1f;
	public string trafficCarsLayer = "TrafficCar";
	public float minimumSpeedForOverSpeed = 100f;

	private static OBDAVIO_Properties instance;

	public static OBDAVIO_Properties Instance
	{
		get
		{
			if (instance == null)
				instance = Resources.Load("OBDAVIO_Properties") as OBDAVIO_Properties;
			return instance;
		}
	}
}
