/*
 * On start, shows the player's online high score in this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;


	public class levelValue : MonoBehaviour {
	
		// Use this for initialization
     void Start () {
            Debug.Log("set Level");
            GetComponent<Text>().text = UserDataInit.instance.onlineHighScore.ToString();
	}
	}
