/*
 * Runs the in-game HUD and pause flow. While enabled, it listens for the gameplay handler's static
 * spawn and death events, and the NOSLevel setter keeps the boost gauge in step. The options
 * toggle pauses or resumes the game by changing time scale, background scroll speed and mixer
 * volumes together. The restart and charge checks read PrefsManager's remaining-games count, which
 * decides whether the scene reloads or a charge dialog appears instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using DG.Tweening;

public class OBDAVIO_MenuHandlerGameplay : MonoBehaviour
{
	static OBDAVIO_MenuHandlerGameplay _Instance;
	/// <summary>
	/// Looks the instance up in the scene on first use; if none exists it stays null and the search
	/// runs again on every access.
	/// </summary>
	public static OBDAVIO_MenuHandlerGameplay Instance { get { if (_Instance == null) { _Instance = FindObjectOfType<OBDAVIO_MenuHandlerGameplay> (); }return _Instance; } }

	public OBDAVIO_PlayerHandler playerHandler;
	/// <summary>
	/// Only set when the spawned player has a car controller, so it keeps its earlier value
	/// otherwise.
	/// </summary>
	RCC_CarControllerV3 playerCar;

	public Slider totalEnergyBar;
	public RectTransform EnergyBarAmper;
	public GameObject LowEnergyBlinker;
	public Text totalPointsLabel;
	public Slider nosBar;
	public Text enemiesLeftLabel;
	public Animator overSpeedBarAnimator;
	public Text overSpeedBarText;

	public GameObject gameplayCanvas;
	public GameObject gameoverCanvas;

	public GameObject HealthBar;
	public Slider HealthBarSlider;
	public GameObject[] DamageLamps;
	public GameObject[] DamageGlassSpeed;
	public GameObject[] DamageGlassOranium;
	public GameObject[] DamageGlassBoost;
	public GameObject[] BoostLevelObjects;
	public GameObject[] boosterReady;
	public GameObject[] boostOff;

	public GameObject optionsMenu;

	public Image soundSprite;
	public Sprite soundsONSprite;
	public Sprite soundsOFFSprite;

	[HideInInspector]
	public bool optionsMenuOn;
	public bool soundsOn = false;
	public GameObject  tiltInfo;
	public GameObject gameoverPanel;
	public GameObject endOfChargeMenu;
	bool canPlay = true;
	void Start()
	{
		AudioListener.pause = false;
	} //Start
	void OnEnable()
	{
		// Paired with the removals in OnDisable so that a disabled menu no longer receives the
		// static events.
		OBDAVIO_GameplayHandler.OnPlayerSpawned += GameplayHandler_OnPlayerSpawned;
		OBDAVIO_GameplayHandler.OnPlayerDied += GameplayHandler_OnPlayerDied;

		StopAllCoroutines ();
	
	} //OnEnable
    bool isPause = false;
    bool displayedGOView = false;
	public GameObject gameOverPanel;
	void GameplayHandler_OnPlayerSpawned (OBDAVIO_PlayerHandler player)
	{
		playerHandler = player;
		if (player.GetComponent<RCC_CarControllerV3> ())
			playerCar = player.GetComponent<RCC_CarControllerV3> ();
		// For a helicopter player, shows the tilt hint and hides the platform02 object if it is
		// present and active.
		if (player.GetComponent<ChopperController> ()) {
			if (tiltInfo) {
				tiltInfo.SetActive (true);
			}
			if (GameObject.Find ("platform02")) {
                GameObject.Find ("platform02").SetActive (false);
			}
		}
	} //GameplayHandler_OnPlayerSpawned

	void GameplayHandler_OnPlayerDied ()
	{
		gameplayCanvas.SetActive (false);
		// displayedGOView makes sure the game over canvas opens only once, even if the death event
		// fires again. In multiplayer, only the gameplay canvas is hidden.
		if (!ServerHandler.instance.multiplayer && !displayedGOView) {
			gameoverCanvas.SetActive (true);
            displayedGOView = true;
        }
    } //GameplayHandler_OnPlayerDied

	/// <summary>
	/// Expects a percentage from 0 to 100, while the slider takes 0 to 1. For example, 50 gives
	/// 19*50/100 = 9.5, so segments 0 to 9 light up. Segment 0 stays lit even at 0.
	/// </summary>
	public float NOSLevel {
		set {
			nosBar.value = value / 100;
			for (int i = 0; i < BoostLevelObjects.Length; i++) {
				BoostLevelObjects [i].SetActive ((19f * value / 100) >= i);
			}
			if (value >= 100) {
				for (int j = 0; j < boosterReady.Length; j++) {
					boosterReady [j].SetActive (true);
				}
				for (int i = 0; i < boostOff.Length; i++) {
					boostOff [i].SetActive (false);
				}
			} else {
				for (int j = 0; j < boosterReady.Length; j++) {
					boosterReady [j].SetActive (false);
				}
				for (int i = 0; i < boostOff.Length; i++) {
					boostOff [i].SetActive (true);
				}
			}
		}
	} //NOSLevel
	public void EnableMenu (GameObject activeMenu)
	{
		// Passing null only closes the options menu.
		if (activeMenu == null) {
			optionsMenu.SetActive (false);
		} else {
			optionsMenu.SetActive (false);
			activeMenu.SetActive (true);
		}
	} //EnableMenu
	public void OptionsMenu ()
	{
		if (!optionsMenuOn) {
			EnableMenu (optionsMenu);
			// Only single player freezes time and mutes both mixers to -80 dB. Resuming restores
			// the configured time scale in either mode and closes every pause panel.
			if (!ServerHandler.instance.multiplayer) {
				Time.timeScale = 0;
				skyParalax.mountainSpeedFactor = 0;
				OBDAVIO_GameplayHandler.Instance.effects.SetFloat ("EffectsVolume", -80);
				OBDAVIO_GameplayHandler.Instance.musics.SetFloat ("MusicsVolume", -80);
			}
			optionsMenuOn = true;
		} else {
			EnableMenu (null);
			Time.timeScale = OBDAVIO_Properties.Instance.timeScale;
			skyParalax.mountainSpeedFactor = .3f;
			optionsMenu.SetActive (false);
			optionsMenuOn = false;
			InGamePauseMenuManager.instance.EnableHud ();
			InGamePauseMenuManager.instance.pauseMenu.SetActive (false);
			InGamePauseMenuManager.instance.optionsMenu.SetActive (false);
			InGamePauseMenuManager.instance.qualityPanel.SetActive (false);
			InGamePauseMenuManager.instance.controlsPanel.SetActive (false);
			InGamePauseMenuManager.instance.musicPanel.SetActive (false);
			InGamePauseMenuManager.instance.soundsPanel.SetActive (false);
			// An unset pref counts as 1 and restores 0 dB, and 0 keeps the sound muted. Any other
			// value leaves the -80 dB set during the pause.
			if (PlayerPrefs.GetInt ("EffectsVolume", 1) == 1) {
				OBDAVIO_GameplayHandler.Instance.effects.SetFloat ("EffectsVolume", 0);
			} else if (PlayerPrefs.GetInt ("EffectsVolume") == 0) {
				OBDAVIO_GameplayHandler.Instance.effects.SetFloat ("EffectsVolume", -80);
			}
			if (PlayerPrefs.GetInt ("MusicsVolume", 1) == 1) {
				OBDAVIO_GameplayHandler.Instance.musics.SetFloat ("MusicsVolume", 0);
			} else if (PlayerPrefs.GetInt ("MusicsVolume") == 0) {
				OBDAVIO_GameplayHandler.Instance.musics.SetFloat ("MusicsVolume", -80);
			}
		}
	} //OptionsMenu
	public void ResetCar ()
	{
		// Moves the car to a fixed point, copies the spawn point's rotation and zeroes its
		// velocities. Each line searches the scene again.
		FindObjectOfType<OBDAVIO_PlayerHandler> ().transform.position = new Vector3 (0, -5, 7);
		FindObjectOfType<OBDAVIO_PlayerHandler> ().transform.rotation = OBDAVIO_GameplayHandler.Instance.spawnPoint.transform.rotation;
		FindObjectOfType<OBDAVIO_PlayerHandler> ().GetComponent<Rigidbody> ().velocity = Vector3.zero;
		FindObjectOfType<OBDAVIO_PlayerHandler> ().GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;
	} //ResetCar
	
    public static bool dontStop = false;
	int hidecount;
	public void RestartScene ()
	{
		// For operators other than "mtn", a positive remaining count reloads the scene. Zero or
		// below shows the charger dialog at normal speed instead, and only exactly zero also sets
		// dontStop.
		if (PrefsManager.lastOperator != "mtn") {
            if (PrefsManager.leftgames == 0)
            {
                Time.timeScale = 1;
                dontStop = true;

            }

            if (PrefsManager.leftgames > 0) {
				Scene currentScene = SceneManager.GetActiveScene ();
				SceneManager.LoadScene (currentScene.buildIndex);
			} else {
				// When the game over panel is up it is hidden now and again after the next physics
				// step. Otherwise the gauges and the pause menu are hidden.
				if (gameoverPanel.activeInHierarchy) {
					gameoverPanel.SetActive (false);
                    StartCoroutine(hide());
				} else {
                    OBDAVIO_GameplayHandler.Instance.DisableGuages();

                    GameObject.Find("PauseMenu").SetActive(false);
				}
                Debug.Log("AD");
                Time.timeScale = 1;
				chargerDialog.SetActive (true);
			}


		} else {
			SceneManager.LoadScene (SceneManager.GetActiveScene().buildIndex);

		}

	} //RestartScene



    IEnumerator hide()
    {
        // Waits one fixed update before hiding the panel a second time.
        yield return new WaitForFixedUpdate();
        gameoverPanel.SetActive(false);
       
    }
    public void MainMenu ()
	{
        // Disconnects from Photon first, and in multiplayer reports game over before scene 1
        // loads. The time scale is reset so the next scene does not start frozen.
        PhotonNetwork.Disconnect();
		if (ServerHandler.instance.multiplayer)
			OBDAVIO_GameplayHandler.Instance.gameoverByMenu (OBDAVIO_GameplayHandler.GameOverState.GameOver);
		SceneManager.LoadScene (1);
		Time.timeScale = 1;
	} //MainMenu

	void OnDisable()
	{
		OBDAVIO_GameplayHandler.OnPlayerSpawned -= GameplayHandler_OnPlayerSpawned;
		OBDAVIO_GameplayHandler.OnPlayerDied -= GameplayHandler_OnPlayerDied;

	} //OnDisable

	public GameObject chargerDialog;
	/// <summary>
	/// Returns true for "mtn" or when games remain. Otherwise it swaps the game over and options
	/// panels for the end-of-charge menu and returns false.
	/// </summary>
	public bool CheckIfCanPlay() {
		if (PrefsManager.lastOperator != "mtn") {
			if (PrefsManager.leftgames > 0) {
				return true;
			} else {
				gameoverPanel.SetActive (false);
				optionsMenu.SetActive (false);
				endOfChargeMenu.SetActive (true);
				return false;
			}
		} else {
			return true;
		}
	}
	/// <summary>
	/// Goes back from the end-of-charge menu to the options menu.
	/// </summary>
	public void CloseChargePanel() {
		endOfChargeMenu.SetActive (false);
		optionsMenu.SetActive (true);
	}
} //OBDAVIO_MenuHandlerGameplay
