/*
 * Drives the boost meter UI and the boost itself. Changer reads the player handler's boost value
 * and lights the matching meter image. From 3 it shows the boost key, and at 19 or more it caps
 * the value and starts a blinking light. OnClickBoostKey spends the stored boost: it speeds the
 * car, Repeat empties the meter image by image, and BoostOff ends the boost after as many seconds
 * as the boost value. BoostOff re-enables the Boost-tagged collider 20 s later.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class Boost : MonoBehaviour {
	private static Boost instance;

	public UnityEngine.UI.Image[] boostCount;

	public int counter;

	public GameObject boostKeyOn;

	public UnityEngine.UI.Image boostLight;
	private Color lightOn;

	public GameObject boostLightBack;
    public  GameObject boostOff;
	public bool boostBackAnim;

	public GameObject boostObject;

	private bool boostIsFull;

	private int boostTimer;

	public static Boost Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		instance = this;
	}

	void Start(){
		lightOn = boostLight.gameObject.GetComponent<Image>().color;
		lightOn.a = 0f;
		boostLight.gameObject.GetComponent<Image> ().color = lightOn;
	}

    private void Update()
    {
        // Spins the background at 800 degrees per second while a boost runs; in multiplayer this
        // happens only once the player is spawned.
        if (!ServerHandler.instance.multiplayer)
        {
            if (boostBackAnim)
            {
                boostLightBack.transform.Rotate(Vector3.forward * 800f * Time.deltaTime);
            }
            else
            {
                boostLightBack.transform.eulerAngles = new Vector3(0, 0, 0);
            }
        }
        else if (ServerHandler.instance.spawned)
        {
            if (boostBackAnim)
            {
                boostLightBack.transform.Rotate(Vector3.forward * 800f * Time.deltaTime);
            }
            else
            {
                boostLightBack.transform.eulerAngles = new Vector3(0, 0, 0);
            }
        }
    }

    public void Changer()
    {
        // Keeps counter in 0..19, the range TurnOnBoostLight splits at 10.
        counter = Mathf.Clamp(counter, 0, 19);

        if (OBDAVIO_PlayerHandler.Instance.boost >= 3)
        {

            if (OBDAVIO_PlayerHandler.Instance.boost >= 19)
            {
                BoxCollider boxCol = GameObject.FindGameObjectWithTag("Boost").GetComponent<BoxCollider>();
                boxCol.enabled = false;

                boostIsFull = true;
                OBDAVIO_PlayerHandler.Instance.boost = 19;
                OBDAVIO_PlayerHandler.Instance.boostFull.Play();

                StartCoroutine("OnOffBoostLight");
            }

            boostKeyOn.SetActive(true);

            if (boostIsFull)
            {
                boostIsFull = false;
            }
        }

        // boost indexes boostCount directly and is capped only when it reaches 19, so the array
        // needs at least 20 images.
        boostCount[OBDAVIO_PlayerHandler.Instance.boost].enabled = true;
    }

    public void OnClickBoostKey()
	{
		// The boost value becomes the boost duration in seconds: with boost 19, BoostOff waits 19
		// s.
		boostTimer = OBDAVIO_PlayerHandler.Instance.boost;

		BoxCollider boxCol = GameObject.FindGameObjectWithTag ("Boost").GetComponent<BoxCollider>();
		boxCol.enabled = false;

		OBDAVIO_PlayerHandler.Instance.boostEffect.SetActive (true);
		OBDAVIO_PlayerHandler.Instance.carBoost.Play ();

		RCC_CarControllerV3.Instance.highVelocity (20f);

        // Stops the blinking OnOffBoostLight loop, and any boost coroutines still running from
        // before, before the new ones start.
        StopAllCoroutines ();

		lightOn.a = 1f;
		boostLight.gameObject.GetComponent<Image>().color = lightOn;
        boostOff.SetActive(false);
        boostBackAnim = true;
		OBDAVIO_PlayerHandler.Instance.boostStatus = OBDAVIO_PlayerHandler.BoostStatus.boost;
		boostKeyOn.SetActive (false);
		StartCoroutine (Repeat());
		StartCoroutine (BoostOff());
	}


	IEnumerator Repeat()
	{
		// The start index is read once, so zeroing boost inside the loop does not shorten it: from
		// 19, 20 images go dark 0.8 s apart, about 16 s in all.
		for (int i = OBDAVIO_PlayerHandler.Instance.boost; i > -1; i--) {
			boostCount[i].enabled = false;
			yield return new WaitForSeconds(.8f);
			OBDAVIO_PlayerHandler.Instance.boost = 0;
            counter = 0;
        }
        boostOff.SetActive(true); 
        lightOn.a = 0f;
		boostLight.gameObject.GetComponent<Image> ().color = lightOn;
        boostBackAnim = false;
    }

	IEnumerator BoostOff()
	{
		yield return new WaitForSeconds (boostTimer);
		OBDAVIO_PlayerHandler.Instance.boostStatus = OBDAVIO_PlayerHandler.BoostStatus.normal;
		StartCoroutine (FadeOutMusic (OBDAVIO_PlayerHandler.Instance.carBoost, .01f));
		OBDAVIO_PlayerHandler.Instance.boostEffect.SetActive (false);

		yield return new WaitForSeconds (20f);

		BoxCollider col = GameObject.FindGameObjectWithTag("Boost").GetComponent<BoxCollider>();
		col.enabled = true;
        // Moves the re-enabled collider's object 1500 units ahead of the player's z, keeping its x
        // and y.
        col.gameObject.transform.position = new Vector3(col.gameObject.transform.position.x, col.gameObject.transform.position.y, OBDAVIO_PlayerHandler.Instance.gameObject.transform.position.z + 1500);

        boostTimer = 0;

    }

	public void TurnOnBoostLight(){

        // Each call raises alpha by 0.03 below counter 10 and by 0.0777 from 10 to 19; one call
        // per step from 0 to 19 gives 0.3, then about 1.08.
        if (counter < 10)
            {
            lightOn.a = lightOn.a + 0.03f;
            boostLight.gameObject.GetComponent<Image>().color = lightOn;
        }
        if (counter >= 10 && counter < 20)
            {
            lightOn.a = lightOn.a + 0.0777f;
            boostLight.gameObject.GetComponent<Image>().color = lightOn;
        }

    }
	
	IEnumerator OnOffBoostLight(){

		yield return new WaitForSeconds (.7f);

		lightOn.a = 0f;
		boostLight.gameObject.GetComponent<Image> ().color = lightOn;

		yield return new WaitForSeconds (.3f);

		lightOn.a = 1f;
		boostLight.gameObject.GetComponent<Image> ().color = lightOn;

		// Restarts itself, giving a one-second cycle (on for 0.7 s, off for 0.3 s) that runs until
		// StopAllCoroutines in OnClickBoostKey.
		StartCoroutine ("OnOffBoostLight");
	}
	
	/// <summary>
	/// 200 steps of 0.005 remove 1.0 of volume. At a step of 0.01 s this takes at least 2 s. Then
	/// the sound stops and gets its volume back for the next boost.
	/// </summary>
	IEnumerator FadeOutMusic(AudioSource audio, float timeStep)
	{
		float startVolume = audio.volume;
		for (float i = 1.0f; i <= 200; ++i)
		{
			audio.volume -= .005f;
			yield return new WaitForSeconds(timeStep);
		}
		audio.Stop();
		audio.volume = startVolume;
	}
}
