using UnityEngine;

public class slipCar : Photon.MonoBehaviour
{
    /// <summary>
    /// Other classes can read Car, but only slipCar can assign it.
    /// </summary>
    public GameObject Car { get; private set; }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void OnTriggerEnter(Collider col)
    {

    }

   
}
