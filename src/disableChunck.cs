/*
 * In bot mode, hides the parent object when a collider named ShieldCollider enters this trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class disableChunck : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (ServerHandler.instance.botMode)
        {
            if (other.name == "ShieldCollider")
            {
                transform.parent.gameObject.SetActive(false);
            }
        }
    }
}
