/*
 * Keeps the server addresses and the HTTP header sets a request layer uses, as a Unity singleton.
 * Awake picks the core and panel hosts from the last saved operator and derives CoreBaseUrl, then
 * only the singleton instance builds both header dictionaries. setServer can switch hosts later,
 * and the header builders can be rerun once a secret key is stored in PlayerPrefs.
 */
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


namespace TordeLix
{
    /// <summary>
    /// Request helper.
    /// </summary>
    public class RequestHelper : Singleton<RequestHelper>
    {
        public string CoreBaseUrl;
        public string PanelUrl;

        /// <summary>
        /// Default core host; CoreBaseUrl is built by appending api/standalone/ to it, so it must
        /// end with a slash.
        /// </summary>
        public string FireyULR = "https://core.prediction.example/";

        public Dictionary<string, string> Headers;

        public Dictionary<string, string> PredictionHeaders;

        public RequestHelper()
        {
            
        }
        
        public void Init()
        {
            // Creating a new dictionary on each call lets Init run again without Add throwing on
            // duplicate keys.
            Headers = new Dictionary<string, string>();
            Headers.Add("Content-Type", "application/json");
            Headers.Add("OS", SystemInfo.operatingSystem);
            Headers.Add("DeviceId", SystemInfo.deviceUniqueIdentifier);
            Headers.Add("DeviceName", SystemInfo.deviceName);
            Headers.Add("Version", "sdk_1.0");
            Headers.Add("Pragma", "no-cache");
            Headers.Add("Cache-Control", "max-age=0, no-cache, no-store");
            // The secret is stored encrypted in PlayerPrefs and decrypted here; without it the
            // header set has no SecretKey entry.
            if (PlayerPrefs.HasKey(VelroraKit.PREFS_SECRET_KEY))
            {
                Headers.Add("SecretKey", AES.Decrypt(PlayerPrefs.GetString(VelroraKit.PREFS_SECRET_KEY)));
            }
        }

        public void setServer(string operatorPhone)
        {
            // A null or unrecognized operator leaves FireyULR and PanelUrl as they were, but
            // CoreBaseUrl is still rebuilt from the current FireyULR.
            if (operatorPhone != null)
            {
                switch (operatorPhone)
                {
                    case "mci":
                        FireyULR = "https://core.prediction.example/";
                        PanelUrl = "https://panel.prediction.example/";

                        break;

                    case "mtn":
                        FireyULR = "https://mtn-core.prediction.example/";
                        PanelUrl = "https://mtn-panel.prediction.example/";
                        break;
                }
            }
            CoreBaseUrl = FireyULR + "api/standalone/";

        }
        public void InitPredictionHeaders()
        {
            PredictionHeaders = new Dictionary<string, string>();
            PredictionHeaders.Add("Content-Type", "application/json");
            PredictionHeaders.Add("OS", SystemInfo.operatingSystem);
            PredictionHeaders.Add("DeviceId", SystemInfo.deviceUniqueIdentifier);
            PredictionHeaders.Add("DeviceName", SystemInfo.deviceName);
            PredictionHeaders.Add("Version", "sdk_1.0");
            PredictionHeaders.Add("Browser", "null");
            PredictionHeaders.Add("Pragma", "no-cache");
            PredictionHeaders.Add("Cache-Control", "max-age=0, no-cache, no-store");
            if (PlayerPrefs.HasKey(VelroraKit.PREFS_SECRET_KEY))
            {
                // Sends the same decrypted secret as Init, but under the name Token instead of
                // SecretKey.
                PredictionHeaders.Add("Token", AES.Decrypt(PlayerPrefs.GetString(VelroraKit.PREFS_SECRET_KEY)));
            }
        }

        void Awake()
        {

            var operatorPhone = PrefsManager.lastOperator;
            // Unlike setServer, this switch sends unknown or missing operators to the default
            // hosts, so both URLs are always set after Awake.
            switch (operatorPhone)
            {
                case "mci":
                    FireyULR = "https://core.prediction.example/";
                    PanelUrl = "https://panel.prediction.example/";

                    break;

                case "mtn":
                    FireyULR = "https://mtn-core.prediction.example/";
                    PanelUrl = "https://mtn-panel.prediction.example/";
                    break;

                default:
                    {
                        FireyULR = "https://core.prediction.example/";
                        PanelUrl = "https://panel.prediction.example/";
                    }
                    break;
            }
            CoreBaseUrl = FireyULR + "api/standalone/";

            // Every instance sets its URLs, but an instance other than the singleton returns here
            // before building headers.
            if (RequestHelper.Instance != this)
                return;
            Init();
            InitPredictionHeaders();
        }

        public void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
