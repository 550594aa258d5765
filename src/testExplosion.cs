using UnityEngine;

public class testExplosion : MonoBehaviour {

    public GameObject[] prefabs;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider col)
    {
        // Every Player-tagged collider that enters activates all prefabs again; active ones stay
        // on.
        if (col.CompareTag("Player"))
        {
            for (int i = 0; i < prefabs.Length; i++)
            {
                prefabs[i].SetActive(true);
            }
        }
    }
}
