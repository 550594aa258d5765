using UnityEngine;

/// <summary>
/// The road pieces (children, each `length` long) leapfrog: a piece left `length` behind the
/// reference moves to the front of the road.
/// </summary>
public class OBDAVIO_RoadPooling : MonoBehaviour
{
	public static OBDAVIO_RoadPooling Instance;
	public Transform reference;
	public float length = 100f;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (reference == null)
			return;
		foreach (Transform piece in transform)
			if (piece.position.z + length < reference.position.z)
				piece.position += new Vector3(0f, 0f, length * transform.childCount);
	}
}
