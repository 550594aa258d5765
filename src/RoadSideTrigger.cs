/*
 * At start, turns off the left and right side colliders unless the shared ServerHandler instance
 * is in bot mode.
 */
using UnityEngine;

public class RoadSideTrigger : MonoBehaviour {

    public GameObject leftCollision;
    public GameObject rightCollision;
    public void Start()
    {
        if (!ServerHandler.instance.botMode)
        {
            leftCollision.SetActive(false);
            rightCollision.SetActive(false);
        }
    }
}
