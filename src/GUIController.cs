/*
 * Drives the in-race HUD: a five-digit coin score, a distance readout split into four integer and
 * three fractional digit slots, and a speed value for the speedometer lamps. Start locates the
 * car, then after 3 s three repeating timers run. DistanceCounter measures straight-line distance
 * from spawn divided by 1000, CalcDistance splits that into integer and fractional parts, and
 * CalcSpeedScore adds coins each time the integer part grows. Update draws score and distance from
 * these fields every frame, gated in multiplayer by ServerHandler state. A static instance keeps
 * the first GUIController and destroys any later one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIController : MonoBehaviour
{
    /// <summary>
    /// The first GUIController to wake; set in Awake and never cleared here.
    /// </summary>
    public static GUIController instance;
    private OBDAVIO_PlayerHandler playerHandler;

    [Space]
    [Header("Score Parameters")]
    public Sprite[] integerSpritesScore;
    public GameObject[] integerPlacesScore;
    private char[] arrayNumbersScore;

    /// <summary>
    /// Upper bound of the score clamp in UpdateScore, matching its five digit slots.
    /// </summary>
    private int maxIntegerDistanceScore = 99999;

    public int integerDistanceScore = 100;

    [Space]
    [Header("Kilometer Parameters")]
    public Sprite[] numberSpritesKilometer;
    public GameObject[] integerPlacesKilometer;
    public GameObject[] floatPlacesKilometer;

    [HideInInspector]
    public int integerDistanceKilometer;

    [HideInInspector]
    public int floatDistanceKilometer;
    
    private int maxIntegerDistanceKilometer = 9999;
    private int maxFloatDistanceKilometer = 999;

    private float speedScoreKilometer;

    /// <summary>
    /// Integer distance at the last coin award; CalcSpeedScore pays out only when
    /// integerDistanceKilometer exceeds it.
    /// </summary>
    private int lastInt;

    private decimal dist;
    [HideInInspector]
    public double distanceDBL;



	/// <summary>
	/// Player-tagged object found by carObject one second after Start; DistanceCounter reads it in
	/// single-player.
	/// </summary>
	public GameObject car;
    public GameObject spawn;

    /// <summary>
    /// Scratch digit buffer shared by UpdateScore, UpdateIntegerDistance and UpdateFloatDistance;
    /// each one overwrites it before use.
    /// </summary>
    private char[] arrayNumbersKilometer;

    /// <summary>
    /// Scale for the fractional part: 1000 keeps three digits, matching the three
    /// floatPlacesKilometer slots.
    /// </summary>
    private int multiplier = 1000;

    [Space]
    [Header("Speedo Meter Parameters")]
    public float speedometerSpeed;
    public SpeedoMeter speedoMeter;
    /// <summary>
    /// SpriteChanger and Changer index this from 0 to 16, so it needs 17 entries.
    /// </summary>
    public Image[] lamps;
    /// <summary>
    /// Number of lamps Changer has lit; lamps 0..counter-1 are on.
    /// </summary>
    private int counter;
    public float speedMeterBallance;

    private void Awake()
    {
		// A second GUIController destroys its own GameObject and returns before touching instance.
		if (instance != null) 
		{
			Destroy (gameObject);
			return;
		}

		instance = this;

    }

    private void Start()
    {
		StartCoroutine (carObject ());
        speedoMeter = FindObjectOfType(typeof(SpeedoMeter)) as SpeedoMeter;
        // Both parts are still 0 here, so the slots show 0000.000 before the timers begin.
        UpdateIntegerDistance(integerDistanceKilometer);
        UpdateFloatDistance(floatDistanceKilometer);
        // All three timers start at 3 s, after carObject's 1 s wait has finished. CalcDistance and
        // DistanceCounter share the 0.1 s period, so CalcDistance may split the value from the
        // previous tick.
        InvokeRepeating("CalcDistance", 3f, 0.1f);
        InvokeRepeating("CalcSpeedScore", 3f, 1f);
        InvokeRepeating("DistanceCounter", 3.0f, 0.1f);
       
    }

    void Update()
    {
        
            // Single-player refreshes every frame. Multiplayer without bots waits until spawned
            // and until the player list holds other than exactly one entry. Bot mode refreshes
            // unconditionally.
            if (!ServerHandler.instance.multiplayer) 
            {
                if(OBDAVIO_PlayerHandler.Instance.gameObject != null) UpdateScore((int)OBDAVIO_PlayerHandler.Instance.totalCoins);
                UpdateIntegerDistance(integerDistanceKilometer);
                UpdateFloatDistance(floatDistanceKilometer);
				speedometerSpeed =  OBDAVIO_PlayerHandler.Instance.speed/ speedMeterBallance;
               

            }
            else 
            {
                if(!ServerHandler.instance.botMode){
                if(ServerHandler.instance.spawned){
                    if(ServerHandler.instance.players.Count != 1){
                UpdateScore((int)OBDAVIO_PlayerHandler.Instance.totalCoins);
                UpdateIntegerDistance(integerDistanceKilometer);
                UpdateFloatDistance(floatDistanceKilometer);
				speedometerSpeed =  OBDAVIO_PlayerHandler.Instance.speed/ speedMeterBallance;
                }
                }
                }
                else{
                    UpdateScore((int)OBDAVIO_PlayerHandler.Instance.totalCoins);
                    UpdateIntegerDistance(integerDistanceKilometer);
                    UpdateFloatDistance(floatDistanceKilometer);
				    speedometerSpeed =  OBDAVIO_PlayerHandler.Instance.speed/ speedMeterBallance;
                }

            }
        

    }

    /// <summary>
    /// Right-aligns the digits into five slots: 42 gives inc 3, slots 3 and 4 show 4 and 2, and
    /// slots 0 to 2 show the zero sprite. The value is first clamped to 0..99999, so 123456 shows
    /// 99999.
    /// </summary>
    public void UpdateScore(int score)
    {
        
        score = Mathf.Clamp(score, 0, maxIntegerDistanceScore);
        arrayNumbersKilometer = score.ToString().ToCharArray();
        int inc = 5 - arrayNumbersKilometer.Length;

        for (int i = 0; i < arrayNumbersKilometer.Length; i++)
        {
            int digit = int.Parse(arrayNumbersKilometer[i].ToString());
            // Slots are only ever activated; leading positions are reset to the zero sprite below
            // rather than hidden.
            integerPlacesScore[inc + i].SetActive(true);
            integerPlacesScore[inc + i].GetComponent<Image>().sprite = integerSpritesScore[digit];
        }
        if (arrayNumbersKilometer.Length < integerPlacesScore.Length)
        {
            for (int i = 0; i < inc; i++)
            {
                integerPlacesScore[i].GetComponent<Image>().sprite = integerSpritesScore[0];
            }
        }


    }

    /// <summary>
    /// Right-aligns digits into four slots: 12 gives inc 2, so slots 2 and 3 show 1 and 2 and slots
    /// 0 and 1 show the zero sprite. The digit string must fit the four slots, so values are
    /// expected in 0..9999.
    /// </summary>
    public void UpdateIntegerDistance(int integerDistancePara)
    {
        arrayNumbersKilometer = integerDistancePara.ToString().ToCharArray();
        int inc = 4 - arrayNumbersKilometer.Length;
        Mathf.Clamp(integerDistancePara, 0, maxIntegerDistanceKilometer);

        for (int i = 0; i < arrayNumbersKilometer.Length; i++)
        {
            int digit = int.Parse(arrayNumbersKilometer[i].ToString());
            integerPlacesKilometer[inc + i].SetActive(true);
            integerPlacesKilometer[inc + i].GetComponent<Image>().sprite = numberSpritesKilometer[digit];
        }
        if (arrayNumbersKilometer.Length < integerPlacesKilometer.Length)
        {
            for (int i = 0; i < inc; i++)
            {
                integerPlacesKilometer[i].GetComponent<Image>().sprite = numberSpritesKilometer[0];
            }
        }
    }

    /// <summary>
    /// Same right-aligned scheme over three slots, so 45 is drawn as 045, keeping the fraction .045
    /// in its place after the point.
    /// </summary>
    public void UpdateFloatDistance(int floatDistancePara)
    {
        arrayNumbersKilometer = floatDistancePara.ToString().ToCharArray();
        int inc = 3 - arrayNumbersKilometer.Length;
        Mathf.Clamp(floatDistancePara, 0, maxFloatDistanceKilometer);

        for (int i = 0; i < arrayNumbersKilometer.Length; i++)
        {
            int digit = int.Parse(arrayNumbersKilometer[i].ToString());
            floatPlacesKilometer[inc + i].SetActive(true);
            floatPlacesKilometer[inc + i].GetComponent<Image>().sprite = numberSpritesKilometer[digit];
        }
        if (arrayNumbersKilometer.Length < floatPlacesKilometer.Length)
        {
            for (int i = 0; i < inc; i++)
            {
                floatPlacesKilometer[i].GetComponent<Image>().sprite = numberSpritesKilometer[0];
            }
        }

    }

    /// <summary>
    /// Truncates rather than rounds: distanceDBL 2.3456 gives integerDistanceKilometer 2 and
    /// floatDistanceKilometer (int)(0.3456 * 1000) = 345.
    /// </summary>
    public void CalcDistance()
    {
        integerDistanceKilometer = (int)distanceDBL;
        floatDistanceKilometer = (int)((distanceDBL - (int)distanceDBL) * multiplier);
    }
    /// <summary>
    /// Runs once a second and makes at most one award per run, worth SpeedMultiplier() * 100 coins.
    /// If the integer distance jumps from 3 to 5 between runs, lastInt becomes 5 after a single
    /// award.
    /// </summary>
    public void CalcSpeedScore()
    {

        if (integerDistanceKilometer > lastInt)
        {
            lastInt = integerDistanceKilometer;
            speedScoreKilometer = OBDAVIO_PlayerHandler.Instance.SpeedMultiplier() * 100;
            OBDAVIO_PlayerHandler.Instance.totalCoins = OBDAVIO_PlayerHandler.Instance.totalCoins + speedScoreKilometer;
        }
    }
	/// <summary>
	/// Waits one second, then takes the first Player-tagged object; car is null if none exists.
	/// </summary>
	public IEnumerator carObject()
	{
		yield return new WaitForSeconds (1f);
		car = GameObject.FindWithTag ("Player");

	}
    /// <summary>
    /// Single-player measures to car; multiplayer measures to ServerHandler.instance.mycar and
    /// keeps the previous value while that is null.
    /// </summary>
    void DistanceCounter()
    {
           if(!ServerHandler.instance.multiplayer)
            distanceDBL = Vector3.Distance(spawn.transform.position, car.transform.position) / 1000d;
           else if(ServerHandler.instance.mycar != null)
            distanceDBL = Vector3.Distance(spawn.transform.position, ServerHandler.instance.mycar.transform.position) / 1000d;
        
    }
    /// <summary>
    /// Moves counter one lamp per call toward speedometerSpeed / 20. At speed 65 the target is
    /// 3.25, and lamps 0, 1 and 2 come on over three calls. At counter 3 the first branch lights
    /// lamp 3 and the second turns it off again, so it settles at three lamps. The counter &lt; 17
    /// check stops after lamp 16.
    /// </summary>
    public void Changer()
    {
        Mathf.Clamp(counter, 0, 16);
        if (speedometerSpeed / 20 > counter && counter < 17)
        {
            lamps[counter].enabled = true;
            counter++;

        }
        if (speedometerSpeed / 20 < counter)
        {
           
                lamps[counter - 1].enabled = false;
                counter--;
        }

    }
    /// <summary>
    /// Lights only the lamp for the current 20-wide band: 20..40 lamp 0, up to 340 and above lamp 16.
    /// Below 20 no lamp is lit.
    /// </summary>
    private void SpriteChanger()
    {
        if (speedometerSpeed >= 20 && speedometerSpeed < 40)
        {
            lamps[0].enabled = true;
        }

        else
        {
            lamps[0].enabled = false;
        }

        if (speedometerSpeed >= 40 && speedometerSpeed < 60)
        {
            lamps[1].enabled = true;
        }

        else
        {
            lamps[1].enabled = false;
        }

        if (speedometerSpeed >= 60 && speedometerSpeed < 80)
        {
            lamps[2].enabled = true;
        }

        else
        {
            lamps[2].enabled= false;
        }

        if (speedometerSpeed >= 80 && speedometerSpeed < 100)
        {
            lamps[3].enabled = true;
        }

        else
        {
            lamps[3].enabled = false;
        }


        if (speedometerSpeed >= 100 && speedometerSpeed < 120)
        {
            lamps[4].enabled = true;
        }
        else
        {
            lamps[4].enabled = false;
        }

        if (speedometerSpeed >= 120 && speedometerSpeed < 140)
        {
            lamps[5].enabled = true;
        }

        else
        {
            lamps[5].enabled = false;
        }

        if (speedometerSpeed >= 140 && speedometerSpeed < 160)
        {
            lamps[6].enabled = true;
        }

        else
        {
            lamps[6].enabled = false;
        }

        if (speedometerSpeed >= 160 && speedometerSpeed < 180)
        {
            lamps[7].enabled = true;
        }
        else
        {
            lamps[7].enabled = false;
        }

        if (speedometerSpeed >= 180 && speedometerSpeed < 200)
        {
            lamps[8].enabled = true;
        }

        else
        {
            lamps[8].enabled = false;
        }

        if (speedometerSpeed >= 200 && speedometerSpeed < 220)
        {
            lamps[9].enabled = true;
        }
        else
        {
            lamps[9].enabled = false;
        }

        if (speedometerSpeed >= 220 && speedometerSpeed < 240)
        {
            lamps[10].enabled = true;
        }

        else
        {
            lamps[10].enabled = false;
        }

        if (speedometerSpeed >= 240 && speedometerSpeed < 260)
        {
            lamps[11].enabled = true;
        }
        else
        {
            lamps[11].enabled = false;
        }

        if (speedometerSpeed >= 260 && speedometerSpeed < 280)
        {
            lamps[12].enabled = true;
        }
        else
        {
            lamps[12].enabled = false;
        }

        if (speedometerSpeed >= 280 && speedometerSpeed < 300)
        {
            lamps[13].enabled = true;
        }
        else
        {
            lamps[13].enabled = false;
        }

        if (speedometerSpeed >= 300 && speedometerSpeed < 320)
        {
            lamps[14].enabled = true;
        }
        else
        {
            lamps[14].enabled = false;
        }

        if (speedometerSpeed >= 320 && speedometerSpeed < 340)
        {
            lamps[15].enabled = true;
        }
        else
        {
            lamps[15].enabled = false;
        }

        if (speedometerSpeed >= 340)
        {
            lamps[16].enabled = true;
        }
        else
        {
            lamps[16].enabled = false;
        }
    }
		public void SetPlayerHandler(OBDAVIO_PlayerHandler player)
			{
				playerHandler = player;
			}
}
