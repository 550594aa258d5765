/*
 * Its only method, Start, is empty, so it does nothing.
 */
using UnityEngine;

public class TapstreamTest : MonoBehaviour {

	void Start () {

	}
}
