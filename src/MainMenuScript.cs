/*
 * Main menu page that gates the start button on a play charge count in PrefsManager.leftgames,
 * shown as six timer sprites and an "n/6" label. Starting spends one charge, hides the charge
 * display and loads Town_Highway through bl_SceneLoader after a staged one-second delay.
 * RechargeGame adds three charges. Start also applies the saved quality level, defaulting it to 1,
 * and seeds PlayerVolume to 0 when no controller type is saved. Options hides this page and shows
 * Options_Menu after two quarter-second waits.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;


public class MainMenuScript : NGUISimpleMenuPage<MainMenuScript>
{
    OBDAVIO_GameplayHandler gameplayHandler;
    public GameObject startButton;
    public GameObject cantStartButton;
    public GameObject outOfChargePanel;
    public GameObject[] chargeSprites;
    public Sprite timerOn;
    public Sprite timerOff;
    public GameObject  loadingScrennObject;
	public GameObject  slider;
    public GameObject videoChargeObject;
    private AsyncOperation async;
    public bl_SceneLoader loader;
    private bool canPlay = true;
    public void Start()
    {
        CheckIfCanPlay();
        gameplayHandler = new OBDAVIO_GameplayHandler();
        setChargeQuantity();
        Time.timeScale = 1;
        // With no saved key, quality defaults to level 1 and is saved, so later launches reuse the
        // stored level.
        if (PlayerPrefs.HasKey("QualityLevel"))
        {
            QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("QualityLevel"));
        }
        else
        {
            
            {
                PlayerPrefs.SetInt("QualityLevel", 1);
                QualitySettings.SetQualityLevel(1);
            }
            
        }
        // PlayerVolume is seeded only when ControllerType is absent; with a saved controller type
        // and no volume key, nothing is written.
        if (PlayerPrefs.HasKey("ControllerType"))
        {
            
        }
        else
        {
            
            if (PlayerPrefs.HasKey("PlayerVolume"))
            {

            }
            else
            {
                PlayerPrefs.SetInt("PlayerVolume", 0);
            }
        
           
        }
    }
    void OnEnable()
    {
        
    }
    public void OnClickedOptions()
    {
        StartCoroutine(OpenOptionsDelay());
    }

    /// <summary>
    /// The fragment numbered by the current count is switched off before the decrement: with 4
    /// charges, fragment 4 turns off and the label reads 3/6.
    /// </summary>
    private void decreaseVideoCharge()
    {
        GameObject.Find("viedoChargeFragment" + PrefsManager.leftgames).GetComponent<UI2DSprite>().sprite2D = timerOff;
        PrefsManager.leftgames -= 1;
        GameObject.Find("remain").GetComponent<UILabel>().text = PrefsManager.leftgames + "/" + 6;

    }
    private void setChargeQuantity()
    {
        // Turns fragments 1..leftgames on but never off, so fragments above the count keep
        // whatever sprite they already had.
        for(int i = 1; i <= PrefsManager.leftgames; i ++)
        {
            GameObject.Find("viedoChargeFragment" + i).GetComponent<UI2DSprite>().sprite2D = timerOn;
        }
        GameObject.Find("remain").GetComponent<UILabel>().text = PrefsManager.leftgames + "/" + 6;
    }
    public void OnClickedStart()
    {
        if(canPlay)
            StartCoroutine(OpenStartDelay());
    }

    private IEnumerator OpenOptionsDelay()
    {
        yield return new WaitForSeconds(0.25f);
        Hide();
        yield return new WaitForSeconds(0.25f);
		NGUISimpleMenuPage<Options_Menu>.Show();

    }
    private IEnumerator OpenStartDelay(){
        decreaseVideoCharge();
        yield return new WaitForSeconds(0.5f);
        videoChargeObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        loader.LoadLevel("Town_Highway", false, false, false);

    }

    public void CheckIfCanPlay()
    {
        // The two checks cover every count; zero or below disables the start button's collider,
        // shows cantStartButton and blocks OnClickedStart.
        if(PrefsManager.leftgames > 0)
        {
            startButton.GetComponent<BoxCollider2D>().enabled = true;
            cantStartButton.SetActive(false);
            canPlay = true;
        }
        if(PrefsManager.leftgames <= 0)
        {
            startButton.GetComponent<BoxCollider2D>().enabled = false;
            cantStartButton.SetActive(true);
            canPlay = false;
        }
    }
    public void OpenChargePanel()
    {
        outOfChargePanel.SetActive(true);
    }
    public void CloseChargePanel()
    {
        outOfChargePanel.SetActive(false);
    }
    public void RechargeGame()
    {
        // Adds three charges (2 becomes 5), resets PlayedGames, then redraws the sprites and
        // rechecks the start button.
        PrefsManager.leftgames = PrefsManager.leftgames + 3;
        PlayerPrefs.SetInt("PlayedGames", 0);
        setChargeQuantity();
        CheckIfCanPlay();
        
    }
    private IEnumerator LoadingScene()
    {
        async = SceneManager.LoadSceneAsync(1);
        async.allowSceneActivation = true;
        yield return null;
    }

}
