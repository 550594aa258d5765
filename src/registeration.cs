using UnityEngine;
using UnityEngine.UI;

public class registeration : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Only logs; no registration state changes here.
    /// </summary>
    public void Register()
    {
        Debug.Log("Register is completed");
    }
}
