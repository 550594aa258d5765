/*
 * Each physics step holds depth at a fixed x and y while it follows this object's z plus zOffset.
 */
using UnityEngine;

public class Depth : MonoBehaviour {

    public GameObject depth;
    public float xPos, yPos, zOffset;

    void Start ()
    {
        
	}
	
	void FixedUpdate () {
        depth.transform.position = new Vector3(xPos, yPos, transform.position.z + zOffset);

    }
}
