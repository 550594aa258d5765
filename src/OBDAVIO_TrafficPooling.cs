using UnityEngine;

/// <summary>
/// The traffic cars (children) are recycled: a car `behind` units behind the player's car comes
/// back `ahead` units in front of it, in its lane.
/// </summary>
public class OBDAVIO_TrafficPooling : MonoBehaviour
{
	public static OBDAVIO_TrafficPooling Instance;
	public Transform playerVehicle;
	public float behind = 30f;
	public float ahead = 300f;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (playerVehicle == null)
			return;
		foreach (Transform car in transform)
			if (car.position.z < playerVehicle.position.z - behind)
			{
				car.position = new Vector3(car.position.x, car.position.y, playerVehicle.position.z + ahead);
				car.gameObject.SetActive(true);
			}
	}
}
