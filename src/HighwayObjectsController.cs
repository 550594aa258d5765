using UnityEngine;



/// <summary>
/// Applies the inspector toggles every frame, so a flag changed at runtime takes effect on the next
/// frame.
/// </summary>
public class HighwayObjectsController : MonoBehaviour
{

    [Space] public bool holes = true;
    [Space] public bool smokes = true;
    [Space] public bool plants = true;
    [Space] public bool chunks = true;
    [Space] public bool gauges = true;

    [HideInInspector] public GameObject _chunks;
    [HideInInspector] public GameObject[] _gauges;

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
            // GameObject.Find returns only active objects and the first match.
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
            // Each pass hides up to two active "obstacle" objects, so up to twenty per frame.
            for (int i = 0; i < 10; i++)
            {
                GameObject holeParent = GameObject.Find("obstacle");
                GameObject holeParent1 = GameObject.Find("obstacle");
                if (holeParent != null)
                {
                    GameObject.Find("obstacle")?.SetActive(false);

                }
                if (holeParent1 != null)
                {
                    GameObject.Find("obstacle")?.SetActive(false);

                }


            }
        }

        /*~~~~~~~~~ HOLES CHECK ~~~~~~~~~*/

        /*~~~~~~~~~ SMOKE CHECK ~~~~~~~~~*/
        if (smokes)
        {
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
            // Each pass hides one "ps_fire" and one "ps_Smoke", up to ten of each per frame.
            for (int i = 0; i < 10; i++)
            {
                GameObject smokeFire = GameObject.Find("ps_fire");
                GameObject smoke = GameObject.Find("ps_Smoke");
                if (smokeFire != null)
                {
                    GameObject.Find("ps_fire").gameObject.SetActive(false);
                }
                if (smoke != null)
                {
                    GameObject.Find("ps_Smoke").gameObject.SetActive(false);
                }
            }
        }
        /*~~~~~~~~~ SMOKE CHECK ~~~~~~~~~*/

        /*~~~~~~~~~ PLANTS CHECK ~~~~~~~~~*/
        GameObject plantsParent = GameObject.Find("Plants");
        if (plants)
        {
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
            for (int i = 0; i < 10; i++)
            {
                if (plantsParent != null)
                {
                    GameObject.Find("Plants")?.SetActive(false);
                }
            }
        }
        /*~~~~~~~~~ PLANTS CHECK ~~~~~~~~~*/

        /*~~~~~~~~~ CHUNKS CHECK ~~~~~~~~~*/
        if (chunks)
        {
            // _chunks and _gauges are dereferenced every frame and must be set.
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
}
