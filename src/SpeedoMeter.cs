/*
 * Converts a player speed into gauge units by dividing by speedMeterBallance. It then lights lamp
 * animators by 20-unit band and fills a circular image in proportion to the value. The speed
 * source depends on ServerHandler flags: the single-player handler instance, or the handler on
 * ServerHandler.instance.mycar in multiplayer.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedoMeter : MonoBehaviour
{
    public float speedometerSpeed;
    /// <summary>
    /// SpriteChanger indexes 0 through 16, so this array needs at least seventeen entries.
    /// </summary>
    public Animator[] lamps;
    /// <summary>
    /// Stepped one unit at a time by Changer toward speedometerSpeed / 20.
    /// </summary>
    int counter;
    /// <summary>
    /// Divisor from raw speed to gauge units; speed 180 with a value of 2 gives 90, which lights
    /// lamps[3].
    /// </summary>
    public float speedMeterBallance;

    GUIController guiController;
    public Image speedCircle;

    int spriteChanger;

    void Start()
    {
        guiController = new GUIController();
    }

    // Update is called once per frame
    void Update()
    {
        if (!ServerHandler.instance.multiplayer)
        {
            speedometerSpeed = OBDAVIO_PlayerHandler.Instance.speed/speedMeterBallance;
            SpriteChanger();
        }

        else if (!ServerHandler.instance.botMode)
        {
            // In multiplayer without bot mode nothing is read until the car has spawned and the
            // game has started; until then speedometerSpeed keeps its previous value and the fill
            // below still uses it.
            if (ServerHandler.instance.spawned && ServerHandler.instance.gameStarted)
            {
                speedometerSpeed = ServerHandler.instance.mycar.GetComponent<OBDAVIO_PlayerHandler>().speed / speedMeterBallance;
                SpriteChanger();
            }
        }

        else
        {
            // Bot mode reads mycar with no spawned or started check, so mycar must already be set.
            speedometerSpeed = ServerHandler.instance.mycar.GetComponent<OBDAVIO_PlayerHandler>().speed / speedMeterBallance;
            SpriteChanger();
        }
        // A gauge value of 250 fills half the circle; fillAmount is held to 0–1, so 500 and above
        // show a full circle.
        speedCircle.fillAmount = speedometerSpeed / 500;
    }

    public void Changer()
    {
        Mathf.Clamp(counter, 0, 16);
        // counter rises by one while below speedometerSpeed / 20 and falls by one while above it.
        // The second test sees the value the first may have just raised, so one call can undo its
        // own step.
        if (speedometerSpeed / 20 > counter && counter < 17)
        {
            counter++;

        }
        if (speedometerSpeed / 20 < counter)
        {
            counter-- ;
        }
    }

    /// <summary>
    /// Lamp n is on only while speed is in [20n + 20, 20n + 40). So at most one lamp is lit and all are
    /// off below 20. At 95, only lamps[3] plays its On animation. Every lamp is told to play On or
    /// Off every frame.
    /// </summary>
    void SpriteChanger ()
    {
        // Bands are half-open, so exactly 40 lights lamps[1] and not lamps[0].
        if (speedometerSpeed >= 20 && speedometerSpeed < 40)
        {
            lamps[0].GetComponent<Animator>().Play("SpeedLightAnimationOn");
        }

        else
        {
            lamps[0].GetComponent<Animator>().Play("SpeedLightAnimationOff");
        }

        if (speedometerSpeed >= 40 && speedometerSpeed < 60)
        {
            lamps[1].GetComponent<Animator>().Play("SpeedLightAnimationOn");
        }

        else
        {
            lamps[1].GetComponent<Animator>().Play("SpeedLightAnimationOff");
        }

        if (speedometerSpeed >= 60 && speedometerSpeed < 80)
        {
            lamps[2].GetComponent<Animator>().Play("SpeedLightAnimationOn");
        }

        else
        {
            lamps[2].GetComponent<Animator>().Play("SpeedLightAnimationOff");
        }

        if (speedometerSpeed >= 80 && speedometerSpeed < 100)
        {
            lamps[3].GetComponent<Animator>().Play("SpeedLightAnimationOn");
        }

        else
        {
            lamps[3].GetComponent<Animator>().Play("SpeedLightAnimationOff");
        }

        // Exactly 100 moves the light from lamps[3] to lamps[4].
        if (speedometerSpeed >= 100 && speedometerSpeed < 120)
        {
            lamps[4].GetComponent<Animator>().Play("SpeedLightAnimationOn");
        }

        else
        {
            lamps[4].GetComponent<Animator>().Play("SpeedLightAnimationOff");
        }

        if (speedometerSpeed >= 120 && speedometerSpeed < 140)
        {
            lamps[5].GetComponent<Animator>().Play("SpeedLightAnimationOn");
        }

        else
        {
            lamps[5].GetComponent<Animator>().Play("SpeedLightAnimationOff");
        }

        if (speedometerSpeed >= 140 && speedometerSpeed < 160)
        {
            lamps[6].GetComponent<Animator>().Play("SpeedLightAnimationOn");
        }

        else
        {
            lamps[6].GetComponent<Animator>().Play("SpeedLightAnimationOff");
        }

        if (speedometerSpeed >= 160 && speedometerSpeed < 180)
        {
            lamps[7].GetComponent<Animator>().Play("SpeedLightAnimationOn");
        }

        else
        {
            lamps[7].GetComponent<Animator>().Play("SpeedLightAnimationOff");
        }

        if (speedometerSpeed >= 180 && speedometerSpeed < 200)
        {
            lamps[8].GetComponent<Animator>().Play("SpeedLightAnimationOn");
        }

        else
        {
            lamps[8].GetComponent<Animator>().Play("SpeedLightAnimationOff");
        }

        // Exactly 200 belongs to lamps[9]; a gauge value of 210 also fills the circle to 0.42.
        if (speedometerSpeed >= 200 && speedometerSpeed < 220)
        {
            lamps[9].GetComponent<Animator>().Play("SpeedLightAnimationOn");
        }

        else
        {
            lamps[9].GetComponent<Animator>().Play("SpeedLightAnimationOff");
        }

        if (speedometerSpeed >= 220 && speedometerSpeed < 240)
        {
            lamps[10].GetComponent<Animator>().Play("SpeedLightAnimationOn");
        }

        else
        {
            lamps[10].GetComponent<Animator>().Play("SpeedLightAnimationOff");
        }

        if (speedometerSpeed >= 240 && speedometerSpeed < 260)
        {
            lamps[11].GetComponent<Animator>().Play("SpeedLightAnimationOn");
        }

        else
        {
            lamps[11].GetComponent<Animator>().Play("SpeedLightAnimationOff");
        }

        if (speedometerSpeed >= 260 && speedometerSpeed < 280)
        {
            lamps[12].GetComponent<Animator>().Play("SpeedLightAnimationOn");
        }

        else
        {
            lamps[12].GetComponent<Animator>().Play("SpeedLightAnimationOff");
        }

        if (speedometerSpeed >= 280 && speedometerSpeed < 300)
        {
            lamps[13].GetComponent<Animator>().Play("SpeedLightAnimationOn");
        }

        else
        {
            lamps[13].GetComponent<Animator>().Play("SpeedLightAnimationOff");
        }

        // Exactly 300 belongs to lamps[14], at a fill of 0.6.
        if (speedometerSpeed >= 300 && speedometerSpeed < 320)
        {
            lamps[14].GetComponent<Animator>().Play("SpeedLightAnimationOn");
        }

        else
        {
            lamps[14].GetComponent<Animator>().Play("SpeedLightAnimationOff");
        }

        if (speedometerSpeed >= 320 && speedometerSpeed < 340)
        {
            lamps[15].GetComponent<Animator>().Play("SpeedLightAnimationOn");
        }

        else
        {
            lamps[15].GetComponent<Animator>().Play("SpeedLightAnimationOff");
        }

        // The last lamp covers everything from 340 up with no upper bound.
        if (speedometerSpeed >= 340)
        {
            // This lamp stays lit however high the value goes, while the circle stops filling at
            // 500.
            lamps[16].GetComponent<Animator>().Play("SpeedLightAnimationOn");
        }

        else
        {
            lamps[16].GetComponent<Animator>().Play("SpeedLightAnimationOff");
        }
    }
}
