// Stand-in for the Tapsell ad service and its Unity SDK (TapsellSDK.Tapsell; the SDK and Tapsell's servers
// are not available here). Every ad request answers "no ad available" unless a test's own call queued an
// answer for that zone (QueueFill, QueueNoNetwork; each request takes the zone's next one); a request before
// initialize (with an app key) or without a zone answers an error. Answers come at once, read into the
// caller's own record types (TapsellAd, TapsellError, TapsellAdFinishedResult) from JSON, as the SDK's native
// side sends them. A filled ad is shown once; a shown video reports its finish to the reward listener with
// completed and rewarded as queued. A filled banner shows until it is hidden or its close is tapped.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace TapsellSDK
{
    public static class Tapsell
    {
        sealed class Answer
        {
            public string zoneId, adId;
            public bool noNetwork, completed, rewarded;
            public TapsellNativeBannerAd nativeAd;
        }

        static readonly Dictionary<string, Queue<Answer>> queued = new Dictionary<string, Queue<Answer>>();
        static readonly Dictionary<string, Answer> filledAds = new Dictionary<string, Answer>();
        static readonly Dictionary<string, Action<string>> banners = new Dictionary<string, Action<string>>();
        static readonly HashSet<string> shownBanners = new HashSet<string>();
        static Action<string> rewardListener;
        static bool initialized;
        static int adCount;

        // ---- the test's side: the service's answers and the player's taps ----
        /// <summary>The zone's next request is filled; a video of it finishes with these flags.</summary>
        public static void QueueFill(string zoneId, bool completed = false, bool rewarded = false)
        {
            Queue(new Answer { zoneId = zoneId, completed = completed, rewarded = rewarded });
        }

        /// <summary>The zone's next native request is filled with this ad.</summary>
        public static void QueueFill(string zoneId, TapsellNativeBannerAd nativeAd)
        {
            Queue(new Answer { zoneId = zoneId, nativeAd = nativeAd });
        }

        /// <summary>The zone's next request finds no Internet connection.</summary>
        public static void QueueNoNetwork(string zoneId) { Queue(new Answer { zoneId = zoneId, noNetwork = true }); }

        /// <summary>The player taps a shown banner's close: it hides and the SDK sends its hide notice.</summary>
        public static void CloseBanner(string zoneId)
        {
            if (!shownBanners.Contains(zoneId)) return;
            hideBannerAd(zoneId);
            banners[zoneId]?.Invoke(zoneId);
        }

        /// <summary>Forgets every answer, ad, banner, listener and the initialization: a fresh service, for tests.</summary>
        public static void Reset()
        {
            queued.Clear(); filledAds.Clear(); banners.Clear(); shownBanners.Clear();
            rewardListener = null; initialized = false; adCount = 0;
        }

        static void Queue(Answer answer)
        {
            if (!queued.ContainsKey(answer.zoneId)) queued[answer.zoneId] = new Queue<Answer>();
            queued[answer.zoneId].Enqueue(answer);
        }

        // ---- the SDK ----
        public static void initialize(string appKey)
        {
            initialized = !string.IsNullOrEmpty(appKey);
            Debug.Log(initialized ? "Tapsell: initialized for app " + appKey : "Tapsell: initialize without an app key");
        }

        public static string getVersion() { return "stand-in"; }

        public static void setDebugMode(bool debugMode) { Debug.Log("Tapsell: debug mode " + (debugMode ? "on" : "off")); }

        /// <summary>One listener for every zone, kept as it is when set.</summary>
        public static void setRewardListener<TResult>(Action<TResult> listener)
        {
            rewardListener = listener == null ? null : (Action<string>)(json => listener(JsonUtility.FromJson<TResult>(json)));
        }

        public static void requestAd<TAd, TError>(string zoneId, bool cached, Action<TAd> onAdAvailable, Action<string> onNoAdAvailable,
            Action<TError> onError, Action<string> onNoNetwork, Action<TAd> onExpiring)
        {
            Answer answer = Next(zoneId, onNoAdAvailable, onError, onNoNetwork);
            if (answer == null) return;
            filledAds[answer.adId] = answer;
            onAdAvailable?.Invoke(Record<TAd>(new JObject { ["adId"] = answer.adId, ["zoneId"] = zoneId }));
        }

        /// <summary>Plays a filled ad once and reports its finish to the reward listener.</summary>
        public static void showAd(object ad, object showOptions)
        {
            string adId = ad == null ? null : (string)JObject.Parse(JsonUtility.ToJson(ad))["adId"];
            Answer answer;
            if (adId == null || !filledAds.TryGetValue(adId, out answer))
            {
                Debug.Log("Tapsell: no filled ad to show" + (adId == null ? "" : " with id " + adId));
                return;
            }
            filledAds.Remove(adId);
            Debug.Log("Tapsell: ad " + adId + " of zone " + answer.zoneId + " shown");
            rewardListener?.Invoke(new JObject { ["adId"] = adId, ["zoneId"] = answer.zoneId,
                ["completed"] = answer.completed, ["rewarded"] = answer.rewarded }.ToString());
        }

        public static void requestBannerAd<TError>(string zoneId, int bannerType, int horizontalGravity, int verticalGravity,
            Action<string> onRequestFilled, Action<string> onNoAdAvailable, Action<TError> onError, Action<string> onNoNetwork,
            Action<string> onHideBanner)
        {
            if (Next(zoneId, onNoAdAvailable, onError, onNoNetwork) == null) return;
            banners[zoneId] = onHideBanner;
            onRequestFilled?.Invoke(zoneId);
        }

        public static void showBannerAd(string zoneId)
        {
            if (zoneId != null && banners.ContainsKey(zoneId) && shownBanners.Add(zoneId)) Debug.Log("Tapsell: banner of zone " + zoneId + " shown");
        }

        public static void hideBannerAd(string zoneId)
        {
            if (zoneId != null && shownBanners.Remove(zoneId)) Debug.Log("Tapsell: banner of zone " + zoneId + " hidden");
        }

        /// <summary>The caller is the behaviour the SDK would load the ad's images on; here they come with the fill.</summary>
        public static void requestNativeBannerAd<TError>(MonoBehaviour caller, string zoneId, Action<TapsellNativeBannerAd> onRequestFilled,
            Action<string> onNoAdAvailable, Action<TError> onError, Action<string> onNoNetwork)
        {
            Answer answer = Next(zoneId, onNoAdAvailable, onError, onNoNetwork);
            if (answer == null) return;
            TapsellNativeBannerAd nativeAd = answer.nativeAd ?? new TapsellNativeBannerAd();
            nativeAd.adId = answer.adId;
            nativeAd.zoneId = zoneId;
            onRequestFilled?.Invoke(nativeAd);
        }

        /// <summary>The zone's next queued fill, or null after sending the error, no network or no ad answer.</summary>
        static Answer Next<TError>(string zoneId, Action<string> onNoAdAvailable, Action<TError> onError, Action<string> onNoNetwork)
        {
            if (!initialized || string.IsNullOrEmpty(zoneId))
            {
                string error = initialized ? "no zone id" : "Tapsell is not initialized";
                Debug.Log("Tapsell: error for zone " + zoneId + ": " + error);
                onError?.Invoke(Record<TError>(new JObject { ["error"] = error, ["zoneId"] = zoneId ?? "" }));
                return null;
            }
            Queue<Answer> answers;
            Answer answer = queued.TryGetValue(zoneId, out answers) && answers.Count > 0 ? answers.Dequeue() : null;
            if (answer == null || answer.noNetwork)
            {
                Debug.Log("Tapsell: zone " + zoneId + ": " + (answer == null ? "no ad available" : "no network"));
                (answer == null ? onNoAdAvailable : onNoNetwork)?.Invoke(zoneId);
                return null;
            }
            answer.adId = answer.nativeAd != null && !string.IsNullOrEmpty(answer.nativeAd.adId) ? answer.nativeAd.adId : "ad" + (++adCount);
            return answer;
        }

        static T Record<T>(JObject fields) { return JsonUtility.FromJson<T>(fields.ToString()); }
    }
}
