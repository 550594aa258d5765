using DG.Tweening;
using UnityEngine;

/// <summary>
/// Follows the car set by SetPlayerCar, `distance` behind it (in front with reverseCam) and `height`
/// above, looking at it. ShakeComponent shakes it.
/// </summary>
public class OBDAVIO_VehicleCamera : MonoBehaviour
{
	public static OBDAVIO_VehicleCamera Instance;
	public float distance = 6f;
	public float height = 2.5f;
	public bool reverseCam;
	public DOTweenAnimation ShakeComponent;
	private Transform playerCar;

	void Awake()
	{
		Instance = this;
	}

	public void SetPlayerCar(GameObject car)
	{
		playerCar = car.transform;
	}

	void LateUpdate()
	{
		if (playerCar == null)
			return;
		float side = reverseCam ? 1f : -1f;
		transform.position = playerCar.position + playerCar.forward * (side * distance) + Vector3.up * height;
		transform.LookAt(playerCar.position);
	}
}
