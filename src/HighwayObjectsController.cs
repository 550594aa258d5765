/*
 * Each frame applies five Inspector switches to the scene. Holes, smokes and plants act on objects
 * found by name; chunks and gauges act on the assigned _chunks and _gauges. GameObject.Find
 * returns only active objects. To switch off, Hide deactivates an object and records it in hidden.
 * To switch on, Show first reactivates the recorded objects by name. With a flag off, each frame
 * hides a limited batch of matches, so many copies go dark over several frames.
 */
using System.Collections.Generic;
using UnityEngine;



public class HighwayObjectsController : MonoBehaviour
{

    [Space] public bool holes = true;
    [Space] public bool smokes = true;
    [Space] public bool plants = true;
    [Space] public bool chunks = true;
    [Space] public bool gauges = true;

    [HideInInspector] public GameObject _chunks;
    [HideInInspector] public GameObject[] _gauges;

    // What the switched-off flags hid; GameObject.Find cannot find it again once it is inactive.
    private readonly List<GameObject> hidden = new List<GameObject>();

    // Update is called once per frame
    void Update()
    {
        Switcher();
    }

    void Switcher()
    {
        /*~~~~~~~~~ HOLES CHECK ~~~~~~~~~*/
        if (holes)
        {
            Show("obstacle");
            // Find returns only active objects, so these SetActive(true) calls change nothing;
            // Show has already done the reactivation.
            for (int i = 0; i < 10; i++)
            {
                GameObject holeParent = GameObject.Find("obstacle");
                GameObject holeParent1 = GameObject.Find("obstacle");
                if (holeParent != null)
                {
                    GameObject.Find("obstacle").gameObject.SetActive(true);

                }
                if (holeParent1 != null)
                {
                    GameObject.Find("obstacle").gameObject.SetActive(true);

                }
            }
        }
        else
        {
            // Both lookups run before any Hide. The second Hide therefore calls Find after the
            // first object is gone and gets the next active one, or null, which Hide ignores. That
            // hides up to 20 obstacles per frame.
            for (int i = 0; i < 10; i++)
            {
                GameObject holeParent = GameObject.Find("obstacle");
                GameObject holeParent1 = GameObject.Find("obstacle");
                if (holeParent != null)
                {
                    Hide(GameObject.Find("obstacle"));

                }
                if (holeParent1 != null)
                {
                    Hide(GameObject.Find("obstacle"));

                }


            }
        }

        /*~~~~~~~~~ HOLES CHECK ~~~~~~~~~*/

        /*~~~~~~~~~ SMOKE CHECK ~~~~~~~~~*/
        if (smokes)
        {
            Show("ps_fire");
            Show("ps_Smoke");
            for (int i = 0; i < 10; i++)
            {
                GameObject smokeFire = GameObject.Find("ps_fire");
                GameObject smoke = GameObject.Find("ps_Smoke");
                if (smokeFire != null)
                {
                    GameObject.Find("ps_fire").gameObject.SetActive(true);
                }
                if (smoke != null)
                {
                    GameObject.Find("ps_Smoke").gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // Same batching as the holes: up to 10 of each name per frame.
            for (int i = 0; i < 10; i++)
            {
                GameObject smokeFire = GameObject.Find("ps_fire");
                GameObject smoke = GameObject.Find("ps_Smoke");
                if (smokeFire != null)
                {
                    Hide(GameObject.Find("ps_fire"));
                }
                if (smoke != null)
                {
                    Hide(GameObject.Find("ps_Smoke"));
                }
            }
        }
        /*~~~~~~~~~ SMOKE CHECK ~~~~~~~~~*/

        /*~~~~~~~~~ PLANTS CHECK ~~~~~~~~~*/
        GameObject plantsParent = GameObject.Find("Plants");
        // plantsParent was looked up before Show, so if a hidden Plants object is restored here,
        // it stays null and Show alone reactivates it.
        if (plants)
        {
            Show("Plants");
            for (int i = 0; i < 10; i++)
            {
                if (plantsParent != null)
                {
                    plantsParent.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // Each pass hides the next active Plants object; plantsParent only tells whether one
            // existed before the loop.
            for (int i = 0; i < 10; i++)
            {
                if (plantsParent != null)
                {
                    Hide(GameObject.Find("Plants"));
                }
            }
        }
        /*~~~~~~~~~ PLANTS CHECK ~~~~~~~~~*/

        /*~~~~~~~~~ CHUNKS CHECK ~~~~~~~~~*/
        if (chunks)
        {
            // _chunks and _gauges must be assigned, as they are dereferenced every frame.
            _chunks.gameObject.SetActive(true);
        }
        else
        {
            _chunks.gameObject.SetActive(false);
        }
        /*~~~~~~~~~ CHUNKS CHECK ~~~~~~~~~*/

        /*~~~~~~~~~ GAUGES CHECK ~~~~~~~~~*/
        if (gauges)
        {
            for (int i = 0; i < _gauges.Length; i++)
            {
                _gauges[i].gameObject.SetActive(true);

            }
        }
        else
        {
            for (int i = 0; i < _gauges.Length; i++)
            {
                _gauges[i].gameObject.SetActive(false);
            }
        }
        /*~~~~~~~~~ GAUGES CHECK ~~~~~~~~~*/
    }

    /// <summary>
    /// Null is ignored, so callers can pass a Find result straight in.
    /// </summary>
    void Hide(GameObject go)
    {
        if (go != null)
        {
            go.SetActive(false);
            hidden.Add(go);
        }
    }

    /// <summary>
    /// Reactivates every recorded object with this name and removes them from hidden, along with
    /// entries for destroyed objects, which Unity compares equal to null.
    /// </summary>
    void Show(string name)
    {
        foreach (GameObject go in hidden.FindAll(h => h != null && h.name == name))
        {
            go.SetActive(true);
        }
        hidden.RemoveAll(h => h == null || h.name == name);
    }
}
