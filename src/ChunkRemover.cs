/*
 * When an object tagged Player enters this trigger, hides this object's parent and destroys every
 * child of holeMaker.
 */
using UnityEngine;

public class ChunkRemover : MonoBehaviour
{
    public GameObject holeMaker;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            transform.parent.gameObject.SetActive(false);
            // Without holeMaker, the parent is still hidden.
            if (holeMaker != null)
            {
                foreach (Transform item in holeMaker.transform)
                {
                    Destroy(item.gameObject);
                }
            }
        }
    }
}
