/*
 * Loads the scene at build index 1 when Exit_Wifi_panel is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameoverManager : MonoBehaviour {
	public GameObject Online_Panel;

	/// <summary>
	/// Exit
	/// </summary>
	
	 public void Exit_Wifi_panel() 
	{
		 SceneManager.LoadScene(1);
	}
}
