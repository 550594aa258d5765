/*
 * When a Player-tagged collider enters this trigger, it destroys the assigned road and then this
 * trigger object.
 */
using UnityEngine;

public class RoadRemover : MonoBehaviour {

    public GameObject road;
    void OnTriggerEnter (Collider col)
    {
        if (col.CompareTag("Player"))
        {
            Destroy(road);
            Destroy(gameObject);
        }
    }
	
}
