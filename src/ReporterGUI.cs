/*
 * Passes each Unity GUI pass on to the Reporter found on the same game object.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour {

	Reporter reporter;

	void Awake ()
	{
		reporter = gameObject.GetComponent<Reporter>();
	}

	void OnGUI ()
	{
		reporter.OnGUIDraw ();
	}
}
