using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the player's totalCoins as five sprite digits, zero-padded on the left.
/// </summary>
public class ScoreController : MonoBehaviour {

    public Sprite[] integerSprites;
    public GameObject[] integerPlaces;

    char[] arrayNumbers;

    int maxIntegerDistance = 99999;
    public int integerDistance = 100;

    // Use this for initialization
    void Start ()
    {
        
    }
	
	// Update is called once per frame
	void Update ()
    {
		if(OBDAVIO_PlayerHandler.Instance.gameObject != null)
        {
            // The cast drops any fractional coins from the display.
            UpdateScore((int)OBDAVIO_PlayerHandler.Instance.totalCoins);
        }
	}

    public void UpdateScore(int score)
    {
        score = Mathf.Clamp(score, 0, maxIntegerDistance);
        arrayNumbers = score.ToString().ToCharArray();
        // Right-aligns: 345 fills the last three places and the first two get the zero sprite,
        // giving 00345. integerSprites must be indexed by digit, and values are clamped to the five
        // digits that fit.
        int zeroArrayQuantity = 5 - arrayNumbers.Length;

        for (int i = 0; i < arrayNumbers.Length; i++)
        {
            int number = int.Parse(arrayNumbers[i].ToString());

            integerPlaces[zeroArrayQuantity + i].SetActive(true);
            integerPlaces[zeroArrayQuantity + i].GetComponent<Image>().sprite = integerSprites[number];
        }
        if (arrayNumbers.Length < integerPlaces.Length)
        {
            for (int j = 0; j < zeroArrayQuantity; j++)
            {
                integerPlaces[j].GetComponent<Image>().sprite = integerSprites[0];
            }
        }
    }
}
