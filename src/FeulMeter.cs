/*
 * Copies the player's total energy into currentFeul each frame and shows or hides a low-level
 * warning image. The static ShowFeul separately rotates the needle of whichever instance last ran
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeulMeter : MonoBehaviour
{
    public Image lowFeul;
    private Image feulBar;
    public float currentFeul;
    /// <summary>
    /// Set only in Start, so ShowFeul needs a started instance first; with several meters, the last
    /// one started receives every call.
    /// </summary>
    static FeulMeter thisFeulMeter;
    static float minAngle = 40;
    static float maxAngle = -55;
    
    // Use this for initialization
    void Start ()
    {
        thisFeulMeter = this;
        feulBar = GetComponent<Image> ();
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(!ServerHandler.instance.multiplayer)
        {
            currentFeul = OBDAVIO_PlayerHandler.totalEnergy;
            LowFeul();
        }

        else if(ServerHandler.instance.spawned)
        {
            currentFeul = OBDAVIO_PlayerHandler.totalEnergy;
            LowFeul();
        }
    }
    
    public static void ShowFeul (float feul, float min = 0, float max = 100)
    {
        // InverseLerp clamps to 0–1, so feul 50 on 0–100 gives Lerp(40, -55, 0.5) = -7.5 degrees,
        // and out-of-range values stop at 40 or -55.
        float rot = Mathf.Lerp (minAngle, maxAngle, Mathf.InverseLerp (min, max, feul));
        thisFeulMeter.transform.eulerAngles = new Vector3 (0, 0, rot);
    }

    public void LowFeul()
    {
        // Below 25 the warning shows; exactly 25 hides it.
        if (currentFeul >= 25)
        {
            lowFeul.enabled = false;
        }
        else
        {
            lowFeul.enabled = true;
        }
    }
}
