/*
 * Draws a 250 by 40 "Menu" button centred horizontally, 200 pixels from the top; clicking it loads
 * the Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Koniec : MonoBehaviour
{
	private int szerokoscPrzycisku = 250;
	private int wysokoscPrzycisku = 40;

	void Start ()
	{
		
		
	}
	
	void Update ()
	{
		
		
	}
	void OnGUI()
	{
		if (GUI.Button (new Rect(Screen.width/2 - szerokoscPrzycisku/2 , 200, szerokoscPrzycisku , wysokoscPrzycisku),"Menu"))
		{
			SceneManager.LoadScene("Menu");
		}
	}
}
