/*
 * Keeps eleven player statistics across runs. Offline builds them on first read from PlayerPrefs
 * strings under a fixed prefix, and UpdateAndSaveOffline writes each one's update value back and
 * then sends the whole set to the backend. Saving goes through Offline, so stored values are
 * loaded before they are overwritten.
 */
using Newtonsoft.Json;
using TordeLix;
using UnityEngine;

/// <summary>
/// The player's offline parameters. UpdateAndSaveOffline keeps them in PlayerPrefs and, when a
/// session exists, sends them with ParameterHelper.UpdateParameters; Offline reads them back.
/// </summary>
public class Profile : Singleton<Profile>
{
    /// <summary>
    /// Each pref key is this prefix followed by the parameter's Parameter value.
    /// </summary>
    private const string PrefsPrefix = "profile_offline_";

    public class OfflineParameters
    {
        public Parameter<int> OnlineTotalScore = new Parameter<int>(ParameterNameEnum.OnlineTotalScore);
        public Parameter<int> OnlineScore = new Parameter<int>(ParameterNameEnum.OnlineScore);
        public Parameter<int> SpeedRecord = new Parameter<int>(ParameterNameEnum.SpeedRecord);
        public Parameter<float> MostDistOnline = new Parameter<float>(ParameterNameEnum.MostDistOnline);
        public Parameter<float> TotalDistOnline = new Parameter<float>(ParameterNameEnum.TotalDistOnline);
        public Parameter<int> OnlineRunTries = new Parameter<int>(ParameterNameEnum.OnlineRunTries);
        public Parameter<int> Count1st = new Parameter<int>(ParameterNameEnum.Count1st);
        public Parameter<int> Count2nd = new Parameter<int>(ParameterNameEnum.Count2nd);
        public Parameter<int> Count3rd = new Parameter<int>(ParameterNameEnum.Count3rd);
        public Parameter<int> LoseTimes = new Parameter<int>(ParameterNameEnum.LoseTimes);
        public Parameter<int> PlayerLevel = new Parameter<int>(ParameterNameEnum.PlayerLevel);

        /// <summary>
        /// Loading, saving and sending all walk this list, so a parameter missing from it is never
        /// restored, stored or sent.
        /// </summary>
        public IParameter[] All()
        {
            return new IParameter[] { OnlineTotalScore, OnlineScore, SpeedRecord, MostDistOnline, TotalDistOnline, OnlineRunTries, Count1st, Count2nd, Count3rd, LoseTimes, PlayerLevel };
        }
    }

    private OfflineParameters offline;

    public OfflineParameters Offline
    {
        get
        {
            // Built once per Profile; a parameter with no stored key is left as its constructor
            // made it.
            if (offline == null)
            {
                offline = new OfflineParameters();
                foreach (var parameter in offline.All())
                    if (PlayerPrefs.HasKey(PrefsPrefix + parameter.Parameter))
                        parameter.SetLocalValue(PlayerPrefs.GetString(PrefsPrefix + parameter.Parameter));
            }
            return offline;
        }
    }

    public void UpdateAndSaveOffline()
    {
        var parameters = Offline.All();
        foreach (var parameter in parameters)
            PlayerPrefs.SetString(PrefsPrefix + parameter.Parameter, JsonConvert.SerializeObject(parameter.SetUpdateValue()));
        // Without a session or a ParameterHelper the values stay local only; the send's result is
        // only logged.
        if (VelroraKit.Instance.isAuthenticated() && ParameterHelper.Instance != null)
            ParameterHelper.Instance.UpdateParameters(status => Debug.Log("Offline parameters sent: " + status), false, true, parameters);
    }
}
