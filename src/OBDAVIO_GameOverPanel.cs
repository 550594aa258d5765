/*
 * Keeps one game-over panel that writes the score and best score into its text fields. A coroutine
 * waits half a second, shows the overlay matching mode, then after a further wait stops the player
 * and sets the global time scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OBDAVIO_GameOverPanel : MonoBehaviour 
{
	public static OBDAVIO_GameOverPanel instance;

    public Text bestScoreText;

	public Text scoreText;

	public GameObject outOfFuel;

	public GameObject outOfDamage;

	public GameObject waveExplosion;

	public Image redPanel;

	public int mode;

    void Awake()
    {
		if(instance == null)
		{
			instance = this;
		}

		// A second copy destroys its own GameObject, so the first one stays registered.
		if (instance != this)
		{
			Destroy(gameObject);
		}
    }

    void Start() 
    {
        for (int i = 0; i < 3; i++)
        {
        }
    }

    public void Show(int score, int bestScore)
    {   
        scoreText.text = score.ToString();
        bestScoreText.text = bestScore.ToString();
    }

    IEnumerator delayTimeScale(float time, float timeScl) 
    {
		yield return new WaitForSeconds(0.5f);
		// Any mode other than 1, 2 or 3 shows no overlay.
		if(mode == 1)
		{
			outOfFuel.SetActive(true);
		}
		else if(mode == 2)
		{
			outOfDamage.SetActive(true);
		}
		else if(mode == 3)
		{
			waveExplosion.SetActive(true);
			redPanel.enabled = true;
		}
		yield return new WaitForSeconds(time);
		OBDAVIO_PlayerHandler.Instance.speed = 0;
		// A timeScl of 0 pauses every later scaled-time wait.
		Time.timeScale = timeScl;
	}
}
