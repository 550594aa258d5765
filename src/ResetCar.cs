/*
 * Hooks Unity's fixed physics step on its object, running no statements there.
 */
using UnityEngine;

public class ResetCar : MonoBehaviour {

	void FixedUpdate () {
		
       
	}
}
