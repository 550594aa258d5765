using UnityEngine;

/// <summary>
/// Takes the listed components off the car, e.g. its network parts when the race goes on against the bot.
/// </summary>
public class RemoveComponents : MonoBehaviour
{
	public Component[] components;

	public void RemoveIt()
	{
		foreach (var component in components)
			Destroy(component);
	}
}
