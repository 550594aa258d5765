/*
 * Keeps a meter of up to six play charges that refill one per roundTime milliseconds of wall-clock
 * time. The count lives in PrefsManager.leftgames. The refill start, in DateTime ticks, and the
 * current wait are saved to PlayerPrefs under "LastChestOpen" and "TimeToChest", so the clock
 * survives restarts. Awake and Start restore that state. After that, Update runs CountTimer each
 * frame: it starts the clock once a full meter loses a charge, lets IsChestReady grant the charges
 * earned, and otherwise prints the time left. setChargeQuantity redraws the six slots from the
 * count; DecreaseVideoCharge, RechargeGame, setChargeQuantity, CountTimer and CollectChests do
 * nothing when PrefsManager.lastOperator is "mtn".
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GameChargeTimer : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake; a later copy destroys its own GameObject.
    /// </summary>
    public static GameChargeTimer instance;
    [SerializeField] Text chargeTimer;
    ulong lastChestOpen; //last opend chest UTC time
    /// <summary>
    /// Current wait in milliseconds before the next charge; static, so it is shared, and it is
    /// reset to roundTime after each grant.
    /// </summary>
    public static float timeToWait;
    /// <summary>
    /// Refill period in milliseconds, set in the Inspector and copied into timeToWait.
    /// </summary>
    public float roundTime;
    /// <summary>
    /// Slot visuals indexed 0 to 5, one per charge; setChargeQuantity and DecreaseVideoCharge index
    /// them directly, so each array needs six entries.
    /// </summary>
    public ParticleSystem[] chargeEffectOn;
    public ParticleSystem[] ChargeEffectOff;
	public Image[] chargeSprites;
	public Sprite timerOn; 
	public Sprite timerOff; 
    /// <summary>
    /// True while the meter is at six; CountTimer treats true with fewer than six charges as the
    /// first spend and starts the clock.
    /// </summary>
    public bool chargeIsFull = false;
    public Text leftGames;
    float lastTime;
    public static float lastInter;
    void Awake()
    {
                // Survives scene loads so the clock keeps counting between scenes.
                DontDestroyOnLoad(gameObject);      
        if (PrefsManager.leftgames > 6)  PrefsManager.leftgames = 6;
        //Check singleton, if this is a clone then destroy it.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
        }
        // With no saved count, the meter starts full at six.
        if (PlayerPrefs.HasKey("LeftGames"))
        {
            setChargeQuantity();
        }
        else
        {
            PrefsManager.leftgames = 6;
            setChargeQuantity();
        }
        // Start may replace this with the saved remaining wait.
        timeToWait = roundTime; 
        if(PrefsManager.leftgames == 6)
        chargeIsFull = true;
        else
        chargeIsFull = false;

    }
    void Start()
    {
        if (PlayerPrefs.HasKey("LastChestOpen"))
        {
            // Ticks are kept as a decimal string because PlayerPrefs stores no 64-bit integers.
            lastChestOpen = UInt64.Parse(PlayerPrefs.GetString("LastChestOpen"));
        }
        else
        {
            // No refill time known yet: the clock starts now.
            lastChestOpen = (ulong)System.DateTime.Now.Ticks;
        }
        // A saved wait counts only while charging; a full meter starts its next cycle with the
        // whole roundTime.
        if (PlayerPrefs.HasKey("TimeToChest") && PrefsManager.leftgames < 6)
        {
            timeToWait = PlayerPrefs.GetFloat("TimeToChest");
        }
        else if(!PlayerPrefs.HasKey("TimeToChest") || PrefsManager.leftgames == 6)
        {
            timeToWait = roundTime;
        }
        // This call also grants any charges earned while the game was closed.
        if (!IsChestReady() && PrefsManager.leftgames < 6)
        {
            chargeIsFull = false;
        }
        if (leftGames != null)
        {
          leftGames.text = PrefsManager.leftgames.ToString();
        }
        if (PrefsManager.leftgames == 6)
        {
            chargeTimer.text = string.Empty;
         }
    }

    /// <summary>
    /// Adds up to factor charges, one per pass, stopping at six; each grant restarts the clock at
    /// now and saves it with a fresh roundTime wait. Example: leftgames 4 and factor 3 give 5, then
    /// 6, and the third pass does nothing.
    /// </summary>
    void giveThatCharge(int factor)
    {
        Debug.logger.Log("time Enter factor",factor);  
        if (factor <= 0)
            return;
        for (int i = 1; i <= factor; i++)
        {
              Debug.logger.Log("time Enter ",i);
            if (PrefsManager.leftgames < 6)
            {
                PrefsManager.leftgames++;
                if (PrefsManager.leftgames == 6)
                {
                    chargeIsFull = true;
                    chargeTimer.text = string.Empty;
                }
                lastChestOpen = (ulong)System.DateTime.Now.Ticks;
                PlayerPrefs.SetString("LastChestOpen", lastChestOpen.ToString());
                timeToWait = roundTime;
                PlayerPrefs.SetFloat("TimeToChest", timeToWait);
                setChargeQuantity();
            }
        }
    }

    private void Update()
    {
      CountTimer();
    }

    public void FirstRun()	//when the game first run
	{
        lastChestOpen = (ulong)System.DateTime.Now.Ticks;
        PlayerPrefs.SetString("LastChestOpen", lastChestOpen.ToString());
         chargeIsFull = false;
        PlayerPrefs.SetFloat("TimeToChest", timeToWait);

        DecreaseVideoCharge();
    }

	public void NewRun()	// the user wants to play again
	{
        DecreaseVideoCharge();
    }

	/// <summary>
	/// Grants the charges earned since lastChestOpen and reports whether the meter is now full.
	/// Example: timeToWait 600000 (10 min), 25 min elapsed, leftgames 3: secondsLeft is -900 and
	/// numberOfCharge is 2, so leftgames becomes 5. The clock restarts at now, so the 5 spare
	/// minutes are dropped, and the method returns false. If time is not up, nothing changes.
	/// </summary>
	bool IsChestReady()
	{
		ulong diff;
        DateTime now = DateTime.Now;
        // Ticks are 100 ns, so TicksPerMillisecond is 10000.
        // A clock set back before the last charge counts as no time passed.
        diff = (ulong)now.Ticks > lastChestOpen ? (ulong)now.Ticks - lastChestOpen : 0;
        ulong diff2 = diff / TimeSpan.TicksPerMillisecond;

        //time counting backwards
        float secondsLeft = (float)(timeToWait - diff2) / 1000f;
        if (secondsLeft <= 0 && PrefsManager.leftgames != 6)
        {
            //time is up, give him the charges he earned
            ulong timetoWaitTotal = Convert.ToUInt64(timeToWait * TimeSpan.TicksPerMillisecond);	// time to wait in ticks
            // Integer division drops the partial period; timeToWait must be positive or this
            // divides by zero.
            int numberOfCharge = (int)(diff / timetoWaitTotal);	//how many chests should be open up

            for (int i = 1; i <= numberOfCharge; i++)
            {
                if (PrefsManager.leftgames < 6)
                {
                    PrefsManager.leftgames++;
                }
            }
            if (PrefsManager.leftgames == 6)
            {
                chargeIsFull = true;
                chargeTimer.text = string.Empty;
            }
            lastChestOpen = (ulong)System.DateTime.Now.Ticks;
            PlayerPrefs.SetString("LastChestOpen", lastChestOpen.ToString());
            lastInter = Time.time;
            timeToWait = roundTime;
            PlayerPrefs.SetFloat("TimeToChest", timeToWait);
            setChargeQuantity();
            Debug.logger.Log("LeftGames time");
            if (PrefsManager.leftgames == 6)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets the count to five minus the whole number of roundTime/1000 units in time: roundTime
    /// 600000 and time 1200 give 2, so leftgames becomes 3.
    /// </summary>
    void CheckCharge(float time)
    {

        int leftTime = (int)(time / (roundTime / 1000));
        int balance = 6 - leftTime;
        PrefsManager.leftgames = balance - 1;
    }
    /// <summary>
    /// Plays both effects and sets the off sprite on slot leftgames - 1 without changing the count;
    /// leftgames must be 1 to 6 or the index is out of range.
    /// </summary>
    public void DecreaseVideoCharge() {
       
            
        if(PrefsManager.lastOperator != "mtn")
        {
            int chargeNumber = PrefsManager.leftgames;
           
            chargeEffectOn[chargeNumber - 1].Play();
            ChargeEffectOff[chargeNumber - 1].Play();
            chargeSprites[chargeNumber - 1].sprite = timerOff;          
        }
        

    }
    /// <summary>
    /// Adds one charge up to six and redraws the slots; the refill clock is not touched.
    /// </summary>
    public void RechargeGame()
    {
        if(PrefsManager.lastOperator != "mtn")
        {
            if (PrefsManager.leftgames < 6)
                PrefsManager.leftgames++;
            if (PrefsManager.leftgames == 6)
            {
                chargeIsFull = true;
                chargeTimer.text = string.Empty;
            }
            setChargeQuantity();
        }
    }
    /// <summary>
    /// Slots below the count get timerOn and play their on effect; the rest get timerOff and stop
    /// their off effect. Example: count 4 lights slots 0 to 3, and the second loop runs i = 6, 5 to
    /// clear slots 5 and 4.
    /// </summary>
    public void setChargeQuantity() {

        if(PrefsManager.lastOperator != "mtn")
        {
            
	    	    int charge = PrefsManager.leftgames;
	    		for (int i = 0;i<charge;i++)
	    		{
	    			chargeSprites[i].sprite = timerOn;
	    			chargeEffectOn[i].Play();
	    		}
	    		for (int i = 6 ;i> charge;i--)
	    		{
	    			chargeSprites[i-1].sprite = timerOff;
	    			ChargeEffectOff[i-1].Stop();
	    		}
	    		if (charge < 0)
	    		{
	    			charge = 0;
	    		}
    
        }
       
	}
    void CountTimer()
    {
        if (PrefsManager.lastOperator != "mtn" && PrefsManager.leftgames < 6)
        {
            if (chargeIsFull)
            {
                // The first charge of a full meter was spent: the refill clock starts.
                FirstRun();
                setChargeQuantity();
            }
            if (IsChestReady())  	//if he has full charge skip this method
            {
                chargeIsFull = true;
                return;
            }
            ulong diff;
            DateTime dateTimeNow = DateTime.Now;
            diff = (ulong)dateTimeNow.Ticks > lastChestOpen ? (ulong)dateTimeNow.Ticks - lastChestOpen : 0;
            ulong diff2 = diff / TimeSpan.TicksPerMillisecond;
            // Example: 3725.4 seconds gives 1h, leaving 125.4, which gives 02m and 05s, shown as
            // "1h 02m 05s".
            float second = (float)(timeToWait - diff2) / 1000f;
            string time = string.Empty;
            time += ((int)(second) / 3600).ToString() + "h" + " ";
            second -= ((int)(second) / 3600) * 3600;
            time += ((int)(second) / 60).ToString("00") + "m" + " ";
            time += ((int)second % 60).ToString("00") + "s";
            chargeTimer.text = time;
        }
    }

    /// <summary>
    /// Grants the whole periods elapsed through giveThatCharge, then moves lastChestOpen back by
    /// those periods. Example: 2.5 periods elapsed with room for two charges: each grant sets
    /// lastChestOpen to now, and it ends at now minus two periods.
    /// </summary>
    void CollectChests()
    {
        if(PrefsManager.lastOperator != "mtn")
        {
            ulong diff;
            DateTime dateTimeNow = DateTime.Now;
            diff = (ulong)dateTimeNow.Ticks > lastChestOpen ? (ulong)dateTimeNow.Ticks - lastChestOpen : 0;
            ulong timetoWaitTotal = Convert.ToUInt64(timeToWait * TimeSpan.TicksPerMillisecond);
            //	Time To Get PER CHEST
            if (timetoWaitTotal < diff)
            {
                // Both operands are ulong, so the division is already whole before the conversion
                // to double.
                double timermix = diff / timetoWaitTotal;
                int numberOfChestsReady = (int)timermix;
                giveThatCharge(numberOfChestsReady);
                lastChestOpen -= Convert.ToUInt64(timermix) * timetoWaitTotal;
                PlayerPrefs.SetString("LastChestOpen", lastChestOpen.ToString());
            }

        }
        
    }
  
}
