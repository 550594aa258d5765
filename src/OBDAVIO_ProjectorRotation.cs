/*
 * Each frame, holds the object pitched 90 degrees, turning with its root's yaw.
 */
using UnityEngine;

public class OBDAVIO_ProjectorRotation : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		base.transform.eulerAngles = new Vector3(90f, base.transform.root.eulerAngles.y, 0f);
	}
}
