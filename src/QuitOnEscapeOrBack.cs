using UnityEngine;

public class QuitOnEscapeOrBack : MonoBehaviour
{
	// Update is called once per frame
	void Update () 
	{
		// Android's back button arrives as KeyCode.Escape, so one check covers both.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
}
