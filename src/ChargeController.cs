/*
 * Start decides whether a run may begin, unless the operator is "mtn". In multiplayer it clears
 * the newMenu flag and, when no games are left, swaps the run panel for the charge dialog; in
 * single player it settles the game count. The back button returns to scene 1 with a click.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class ChargeController : MonoBehaviour {
    public GameObject chargerDialog, runPanel;
    public AudioSource clickSounds;
    // Use this for initialization  
    void Start () {
        OBDAVIO_MenuHandlerGameplay.dontStop = false;
        // For "mtn" nothing is checked or counted.
        if (PrefsManager.lastOperator !="mtn"){
                       if (ServerHandler.instance.multiplayer) {
                         if (MainMenuController.newMenu) {
                                            MainMenuController.newMenu = false;
                                     
                                   }
                                  // Zero or a negative count, which the single-player decrement
                                  // can leave, both block the run.
                                  if (PrefsManager.leftgames <= 0) {
                                          Debug.Log("AD");

                                               runPanel.SetActive(false);
                                                chargerDialog.SetActive(true);
                                    }
                    } else {
                               // A run from the menu was paid there; a restart spends one game,
                               // with no floor at zero.
                               if (MainMenuController.newMenu)
                                   MainMenuController.newMenu = false;
                               else
                                   PrefsManager.leftgames--;
                   }

        }
       
    }
    public void backBtn()
    {
        // LoadScene finishes on the next frame, so Play still runs on this scene's source.
        SceneManager.LoadScene(1);
        clickVoice();
    }
    public void clickVoice()
    {
        clickSounds.Play();
    }

}
