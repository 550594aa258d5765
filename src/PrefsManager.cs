/*
 * Static wrappers over PlayerPrefs keys, where marking either operator as registered (value 1)
 * also records it as lastOperator.
 */
using UnityEngine;

public class PrefsManager : MonoBehaviour
{
	public static int leftgames
	{
		get
		{
			// Reads 0 when the key was never saved.
			return PlayerPrefs.GetInt("LeftGames");
		}
		set
		{
			PlayerPrefs.SetInt("LeftGames" , value);
		}
	}
	public static int Registered_MTN
	{
		get
		{
			return PlayerPrefs.GetInt("Registered_MTN", 0);
		}
		set
		{
			PlayerPrefs.SetInt ("Registered_MTN", value);
			if(value==1)
				lastOperator = "mtn";
		}
	}

	public static int Registered_MCI
	{
		get
		{
			return PlayerPrefs.GetInt ("Registered_MCI", 0);
		}
		set
		{
			PlayerPrefs.SetInt ("Registered_MCI", value);
			if(value==1)
				lastOperator = "mci";
		}
	}

	public static string lastOperator
	{
		get
		{
			// Returns an empty string when no operator has been registered.
			return PlayerPrefs.GetString ("lastOperator", string.Empty);
		}
		set
		{
			PlayerPrefs.SetString ("lastOperator", value);
		}
	}
	
}
