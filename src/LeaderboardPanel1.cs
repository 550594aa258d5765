using UnityEngine;

/// <summary>
/// Start and Update are empty.
/// </summary>
public class LeaderboardPanel1 : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
