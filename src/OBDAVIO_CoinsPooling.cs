using UnityEngine;

/// <summary>
/// Recycles collected pickups: SetNewPos puts one `distanceAhead` in front of the player's car, in
/// its lane, and brings it back.
/// </summary>
public class OBDAVIO_CoinsPooling : MonoBehaviour
{
	public static OBDAVIO_CoinsPooling Instance;
	public Transform playerVehicle;
	public float distanceAhead = 1500f;

	void Awake()
	{
		Instance = this;
	}

	public void SetNewPos(GameObject pickup)
	{
		Vector3 position = pickup.transform.position;
		pickup.transform.position = new Vector3(position.x, position.y, playerVehicle.position.z + distanceAhead);
		pickup.SetActive(true);
	}
}
