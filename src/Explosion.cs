/*
 * Runs the game-over sequence once, from Start. Update copies fadeKey into the animator's
 * FadeWhite flag every frame, and DestroyUI sets fadeKey on a timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Explosion : MonoBehaviour {

    public bool fadeKey;
    public Image fadeWhite;
    private Color fadeLight;

    public float fadeToWhiteSpeed;

    public Animator fadeAnim;
    public GameObject[] uiElements;

    private OBDAVIO_PlayerHandler player;

    public GameObject gameoverLayout, gameoverPanel, smoke;

    public Button restartGame;

	void Start () 
    {
        player = FindObjectOfType<OBDAVIO_PlayerHandler>();

        StartCoroutine(DestroyUI());
	}
	
	void Update ()
    {
        FadeOn();
    }

    public void FadeOn()
    {
        if (fadeKey)
        {
            fadeAnim.SetBool("FadeWhite", true); 
        }
        else
        {
            fadeAnim.SetBool("FadeWhite", false);
        }
    }

    IEnumerator DestroyUI()
    {
        gameoverPanel.SetActive(false);
        smoke.SetActive(true);

        // Timeline: smoke at 0 s, white fade from 1.5 s, game-over layout with UI and player
        // hidden at 3 s, restart button at 4.5 s.
        yield return new WaitForSeconds(1.5f);
        fadeKey = true;
        yield return new WaitForSeconds(1.5f);
        gameoverLayout.SetActive(true);

        for (int i = 0; i < uiElements.Length; i++)
        {
            uiElements[i].SetActive(false);
        }
        // player comes from FindObjectOfType in Start, so a handler must exist when the scene
        // starts.
        player.gameObject.SetActive(false);

        yield return new WaitForSeconds(1.5f);
        restartGame.gameObject.SetActive(true);
    }
}
