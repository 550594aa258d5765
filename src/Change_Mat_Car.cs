using UnityEngine;

/// <summary>
/// Paints the car in the colour of its slot in the room (1 for the first player).
/// </summary>
public class Change_Mat_Car : MonoBehaviour
{
	public Renderer body;
	public Material[] slotMaterials;

	public void Changematerial(int slot)
	{
		body.material = slotMaterials[slot - 1];
	}
}
