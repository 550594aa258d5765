/*
 * Each frame stores the straight-line distance from startPoint to the car, divided by 100.
 */
using UnityEngine;

public class Distance : MonoBehaviour {

    public GameObject startPoint;
    public GameObject carObject;

    public float distance;

	void Start () {
		
	}
	
	void Update ()
    {
        distance = Vector3.Distance(startPoint.transform.position, carObject.transform.position)/100;
    }
}
