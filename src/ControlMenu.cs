/*
 * Controller selection menu. Each button sets the static OBDAVIO_ControllerType value, then
 * redraws the choice from the saved "ControllerType" PlayerPrefs entry, not from that field.
 * ToggleButtonAlpha shows the selected button's sprite at full alpha and the others at zero.
 * ToggleInfo activates only the matching info panel. Start runs both, so the saved choice is shown
 * as soon as the menu opens.
 */
using UnityEngine;

public class ControlMenu : MonoBehaviour
{
	public GameObject manualControl;
	public GameObject autoControl;
	public GameObject gyroControl;
	public GameObject manualInfo;
	public GameObject autoInfo;
	public GameObject gyroInfo;
	public OBDAVIO_ControllerType cType;
	// Use this for initialization
	void Start ()
	{
		ToggleButtonAlpha ();
		ToggleInfo ();
    }

	public void OnClickKeyboardControl ()
	{
		OBDAVIO_ControllerType._controllerType = OBDAVIO_ControllerType.controllerType.keypad;
		ToggleButtonAlpha ();
		ToggleInfo ();
	}

	public void OnClickGyroControl ()
	{
		OBDAVIO_ControllerType._controllerType = OBDAVIO_ControllerType.controllerType.accelerometer;
		ToggleButtonAlpha ();
		ToggleInfo ();
	}

	public void OnClickAutoGas ()
	{
		OBDAVIO_ControllerType._controllerType = OBDAVIO_ControllerType.controllerType.autoGas;
		ToggleButtonAlpha ();
		ToggleInfo ();
	}

	private void ToggleInfo ()
	{
		// Saved value 0 selects manual, 1 gyro and 2 auto; any other value leaves the panels as
		// they were.
		if (PlayerPrefs.GetInt ("ControllerType") == 0) {
			manualInfo.SetActive (true);
			autoInfo.SetActive (false);
			gyroInfo.SetActive (false);
		}
		if (PlayerPrefs.GetInt ("ControllerType") == 1) {
			gyroInfo.SetActive (true);
			autoInfo.SetActive (false);
			manualInfo.SetActive (false);
		}
		if (PlayerPrefs.GetInt ("ControllerType") == 2) {
			autoInfo.SetActive (true);
			manualInfo.SetActive (false);
			gyroInfo.SetActive (false);
		}
	}

	private void ToggleButtonAlpha ()
	{
		// Uses the same 0/1/2 mapping as ToggleInfo; a missing key reads as 0, so manual is
		// highlighted by default.
		if (PlayerPrefs.GetInt ("ControllerType") == 0) {
			manualControl.GetComponent<UISprite> ().alpha = 1f;
			autoControl.GetComponent<UISprite> ().alpha = 0f;
			gyroControl.GetComponent<UISprite> ().alpha = 0f;
		}
		if (PlayerPrefs.GetInt ("ControllerType") == 1) {
			gyroControl.GetComponent<UISprite> ().alpha = 1f;
			autoControl.GetComponent<UISprite> ().alpha = 0f;
			manualControl.GetComponent<UISprite> ().alpha = 0f;
		}
		if (PlayerPrefs.GetInt ("ControllerType") == 2) {
			Debug.Log ("Auto Controller");
			autoControl.GetComponent<UISprite> ().alpha = 1f;
			gyroControl.GetComponent<UISprite> ().alpha = 0f;
			manualControl.GetComponent<UISprite> ().alpha = 0f;
		}
	}
}
