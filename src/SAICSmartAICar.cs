using UnityEngine;

/// <summary>
/// The bot car's driver part: speed is how fast the car moves (km/h), measured over each physics
/// step; result is the result page shown when the bot race ends.
/// </summary>
public class SAICSmartAICar : MonoBehaviour
{
	public float speed;
	public GameObject result;
	private Vector3 lastPosition;
	private bool measuring;

	void FixedUpdate()
	{
		if (measuring)
			speed = Vector3.Distance(lastPosition, transform.position) / Time.fixedDeltaTime * 3.6f;
		lastPosition = transform.position;
		measuring = true;
	}
}
