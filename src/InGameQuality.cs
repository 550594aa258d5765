/*
 * Saves a quality level in PlayerPrefs under "QualityLevel" and applies it through QualitySettings
 * when a button is pressed. It then enables the Image on the matching low, medium or high button
 * and disables the other two.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameQuality : MonoBehaviour {

	public GameObject low;
	public GameObject medium;
	public GameObject high;

	void Start ()
    {
		ToggleButtonAlpha();
	}

	public void ToggleButtonAlpha ()
    {
		// GetInt returns 0 for a missing key, so a fresh install highlights Low; a stored value
		// other than 0, 1 or 2 changes no image.
		if (PlayerPrefs.GetInt("QualityLevel") == 0)
        {
			Debug.Log("Quality Level is Low");
			low.GetComponent<Image>().enabled = true;
			medium.GetComponent<Image>().enabled = false;
			high.GetComponent<Image>().enabled = false;
		}

		if (PlayerPrefs.GetInt("QualityLevel") == 1)
        {
			Debug.Log("Quality Level is Medium");
			medium.GetComponent<Image>().enabled = true;
			low.GetComponent<Image>().enabled = false;
			high.GetComponent<Image>().enabled = false;
		}

		if (PlayerPrefs.GetInt("QualityLevel") == 2)
        {
				Debug.Log("Quality Level is High");
				high.GetComponent<Image>().enabled = true;
				medium.GetComponent<Image>().enabled = false;
				low.GetComponent<Image>().enabled = false;
		}
	}

	public void OnClickLowButton ()
    {
		// Saving, applying, then refreshing keeps the stored value, the active level and the
		// highlighted button in step; the other two handlers follow the same order.
		PlayerPrefs.SetInt("QualityLevel", 0);
		QualitySettings.SetQualityLevel(0);
		ToggleButtonAlpha();
	}

	public void OnClickMediumButton ()
    {
		PlayerPrefs.SetInt("QualityLevel", 1);
		QualitySettings.SetQualityLevel(1);
		ToggleButtonAlpha();
	}

	public void OnClickHighButton ()
    {
		PlayerPrefs.SetInt("QualityLevel", 2);
		QualitySettings.SetQualityLevel(2);
		ToggleButtonAlpha();
	}
}
