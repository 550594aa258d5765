using UnityEngine;

/// <summary>
/// Scrolls the sky's texture sideways at mountainSpeedFactor per second (0 stops it).
/// </summary>
public class skyParalax : MonoBehaviour
{
	public static float mountainSpeedFactor = 0.3f;

	void Update()
	{
		var material = GetComponent<Renderer>().material;
		material.mainTextureOffset += new Vector2(mountainSpeedFactor * Time.deltaTime, 0f);
	}
}
