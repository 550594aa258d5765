using UnityEngine;

public class force : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Finds the object named Sphere every frame, then pushes it along this object's up axis.
        GameObject.Find("Sphere").GetComponent<Rigidbody>().AddForce(transform.up * 5);
	}
}
