using UnityEngine;

/// <summary>
/// Paints the car in the colour of its slot in the room (1 for the first player): red, blue,
/// green and yellow, as the progress bar's avatars. Without a body renderer every renderer of the
/// car is painted.
/// </summary>
public class Change_Mat_Car : MonoBehaviour
{
	public Renderer body;
	public Color[] slotColors = { Color.red, Color.blue, Color.green, Color.yellow };

	public void Changematerial(int slot)
	{
		foreach (var renderer in body != null ? new[] { body } : GetComponentsInChildren<Renderer>())
			renderer.material.color = slotColors[slot - 1];
	}
}
