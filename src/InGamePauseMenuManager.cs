using UnityEngine;

/// <summary>
/// The in-game menu's six panels and the HUD; EnableHud shows the HUD again.
/// </summary>
public class InGamePauseMenuManager : MonoBehaviour
{
	public static InGamePauseMenuManager instance;
	public GameObject hud;
	public GameObject pauseMenu;
	public GameObject optionsMenu;
	public GameObject qualityPanel;
	public GameObject controlsPanel;
	public GameObject musicPanel;
	public GameObject soundsPanel;

	void Awake()
	{
		instance = this;
	}

	public void EnableHud()
	{
		hud.SetActive(true);
	}
}
