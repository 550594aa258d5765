/*
 * Measures the straight-line distance from the spawn object to the car, splits it into a whole
 * part and three decimal digits, and draws both as right-aligned digit sprites every frame. Three
 * repeating timers, all starting after 3 seconds, share the distance fields: DistanceCounter and
 * CalcDistance refresh and split it every 0.1 s, and CalcSpeedScore pays coins once per second
 * when the whole part grows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Kilometer : MonoBehaviour
{
    public Sprite[] numberSprites;
    public GameObject[] integerPlaces;
    public GameObject[] floatPlaces;

    public SpeedoMeter speedoMeter;

    int integerDistance;
    int floatDistance;

    float speedScore;
    int lastInt;

    int maxIntegerDistance = 9999;
    int maxFloatDistance = 999;
    /// <summary>
    /// Scales the fractional part to three digits, matching the three floatPlaces.
    /// </summary>
    int multiplier = 1000;
    decimal dist;

    
    double distance;

    public GameObject car;
    public GameObject spawn;

    char[] arrayNumbers;

    OBDAVIO_PlayerHandler playerHandler;

    public void SetPlayerHandler(OBDAVIO_PlayerHandler player)
    {
        playerHandler = player;
    }

    void Start()
    {
        // The 1-second wait in carObject is shorter than the 3-second timer delay below, so car is
        // normally found before DistanceCounter first reads it.
        StartCoroutine(carObject());

        speedoMeter = FindObjectOfType<SpeedoMeter>();

        // Draws 0000 and 000 before the timers start.
        UpdateIntegerDistance(integerDistance);
        UpdateFloatDistance(floatDistance);

        InvokeRepeating("CalcDistance", 3f, 0.1f);
        InvokeRepeating("CalcSpeedScore", 3f, 1f);
        InvokeRepeating("DistanceCounter", 3f, 0.1f);
    }

    void Update()
    {
        UpdateIntegerDistance(integerDistance);
        UpdateFloatDistance(floatDistance);
    }

    public void UpdateIntegerDistance(int integerDistancePara)
    {
        arrayNumbers = integerDistancePara.ToString().ToCharArray();
        // 37 gives "37", so places 2 and 3 get digits 3 and 7 and the loop below puts the zero
        // sprite in places 0 and 1, showing 0037; the value must stay within 0–9999, with
        // numberSprites indexed by digit.
        int zeroArrayQuantity = 4 - arrayNumbers.Length;
        Mathf.Clamp(integerDistancePara, 0, maxIntegerDistance);

        for (int i = 0; i < arrayNumbers.Length; i++)
        {
            int number = int.Parse(arrayNumbers[i].ToString());

            integerPlaces[zeroArrayQuantity + i].SetActive(true);
            integerPlaces[zeroArrayQuantity + i].GetComponent<Image>().sprite = numberSprites[number];
        }
        if (arrayNumbers.Length < integerPlaces.Length)
        {
            for (int j = 0; j < zeroArrayQuantity; j++)
            {
                integerPlaces[j].GetComponent<Image>().sprite = numberSprites[0];
            }
        }
    }

    public void UpdateFloatDistance(int floatDistancePara)
    {
        arrayNumbers = floatDistancePara.ToString().ToCharArray();
        // Leading zeros matter here: floatDistance 45 is drawn as 045, the fraction .045.
        int zeroArrayQuantity = 3 - arrayNumbers.Length;
        Mathf.Clamp(floatDistancePara, 0, maxFloatDistance);

        for (int i = 0; i < arrayNumbers.Length; i++)
        {
            int number = int.Parse(arrayNumbers[i].ToString());

            floatPlaces[zeroArrayQuantity + i].SetActive(true);
            floatPlaces[zeroArrayQuantity + i].GetComponent<Image>().sprite = numberSprites[number];
        }
        if (arrayNumbers.Length < floatPlaces.Length)
        {
            for (int j = 0; j < zeroArrayQuantity; j++)
            {
                floatPlaces[j].GetComponent<Image>().sprite = numberSprites[0];
            }
        }
    }

    public void CalcDistance()
    {
        integerDistance = (int)distance;
       
        // distance 12.3456 gives integerDistance 12 and floatDistance 345; the casts truncate
        // rather than round.
        floatDistance = (int)((distance - (int)distance) * multiplier);
    }

    public void CalcSpeedScore()
    {
        // lastInt starts at 0 and never falls, so each new whole unit pays once. A car driving
        // back toward spawn earns nothing until it passes its best, and several units crossed
        // within one second pay only once.
        if (integerDistance > lastInt)
        {
            lastInt = integerDistance;
            speedScore = OBDAVIO_PlayerHandler.Instance.SpeedMultiplier() * 100;
            OBDAVIO_PlayerHandler.Instance.totalCoins += speedScore;
        }
    }

    public IEnumerator carObject()
    {
        yield return new WaitForSeconds(1);

        car = GameObject.FindWithTag("Player");
    }

    void DistanceCounter()
    {
        // Dividing by 1000 puts thousands of world units in the whole-number digits.
        distance = (double)Vector3.Distance(spawn.transform.position, car.transform.position) / 1000;
    }
}
