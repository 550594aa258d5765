using UnityEngine;

/// <summary>
/// The bot's car: it drives forward at `speed` km/h; result is the result page shown when the bot
/// race ends.
/// </summary>
public class SAICSmartAICar : MonoBehaviour
{
	public float speed = 120f;
	public GameObject result;

	void Update()
	{
		transform.position += transform.forward * (speed / 3.6f * Time.deltaTime);
	}
}
