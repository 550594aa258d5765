using UnityEngine;

/// <summary>
/// The arena mode's handler: it holds the player's car.
/// </summary>
public class OBDAVIO_ArenaHandler : MonoBehaviour
{
	public GameObject playerVehicle;
}
