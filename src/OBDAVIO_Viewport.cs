using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the points just won, "+n", for showTime seconds.
/// </summary>
public class OBDAVIO_Viewport : MonoBehaviour
{
	public static OBDAVIO_Viewport Instance;
	public Text pointsText;
	public float showTime = 1f;

	void Awake()
	{
		Instance = this;
	}

	public void ShowPoints(int points)
	{
		pointsText.text = "+" + points;
		pointsText.gameObject.SetActive(true);
		CancelInvoke("HidePoints");
		Invoke("HidePoints", showTime);
	}

	void HidePoints()
	{
		pointsText.gameObject.SetActive(false);
	}
}
