/*
 * Copies the player's saved stats into public fields once, when the component wakes, and exposes
 * itself through the static instance. Most values are the LocalValue of Profile's Offline entries,
 * while the offline best score comes from PlayerPrefs.
 */
using UnityEngine;

/// <summary>
/// The player's stats for the online race and the result page, read from Profile when it wakes.
/// </summary>
public class UserDataInit : MonoBehaviour
{
	public static UserDataInit instance;
	public static string playerNickName = "Player";

	public string avatarString = AvatarClass.defultAvatarString;
	public int onlineHighScore;
	public int onlineTotalScore;
	public int offlineHighScore;
	public int onlineRunningTries;
	public int speedRecord;
	public double mostDistOnline;
	public double totalDistOnline;
	public int count1st;
	public int count2nd;
	public int count3rd;
	public int loseTimes;
	public int playerLevel;
	public int playerRank;

	void Awake()
	{
		// Each Awake replaces instance, so the last one woken is the one seen.
		instance = this;
		var offline = Profile.Instance.Offline;
		onlineHighScore = offline.OnlineScore.LocalValue;
		onlineTotalScore = offline.OnlineTotalScore.LocalValue;
		onlineRunningTries = offline.OnlineRunTries.LocalValue;
		speedRecord = offline.SpeedRecord.LocalValue;
		mostDistOnline = offline.MostDistOnline.LocalValue;
		totalDistOnline = offline.TotalDistOnline.LocalValue;
		count1st = offline.Count1st.LocalValue;
		count2nd = offline.Count2nd.LocalValue;
		count3rd = offline.Count3rd.LocalValue;
		loseTimes = offline.LoseTimes.LocalValue;
		playerLevel = offline.PlayerLevel.LocalValue;
		// With no "BestScore" key saved, the score is 0.
		offlineHighScore = PlayerPrefs.GetInt("BestScore", 0);
	}
}
