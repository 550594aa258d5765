/*
 * Connects the Tapsell SDK to the generic advertising network base and defines one unit class per
 * ad format. Init initializes every unit, which binds that unit's SDK callbacks, and then
 * initializes the SDK with the app key, so units must be initialized before any LoadAd. Each
 * LoadAd passes the unit's own success delegate and the singleton's shared failure delegates to
 * the SDK. The success callback calls OnAdLoaded, and every concrete unit's OnAdLoaded immediately
 * calls ShowAd. Some units copy their showState into the singleton's ShowState so the network
 * reflects the latest unit.
 */
using System;
using UnityEngine;

public class TapsellNetwork : AdvertisingNetwork<TapsellNetwork, TapsellNetwork.AdsUnitType, TapsellNetwork.ErrorType>
{
    public TapsellNetwork()
    {
        NetworkType = AdsNetworkType.Tapsell;
    }

    /// <summary>
    /// These failure callbacks are shared by all units: every LoadAd reads them from the singleton
    /// instance and hands them to the SDK, so they must be assigned before a load for failures to
    /// reach the game.
    /// </summary>
    public Action<string> onNoAdAvailableAction;
    public Action<TapsellSDK.TapsellError> onErrorAction;
    public Action<string> onNoNetworkAction;

    public enum AdsUnitType
    {
        RewardBased,
        InterstitialVideo,
        InterstitialBanner,
        PreRollVideo,
        NativeVideo,
        NativeBanner,
        StandardBanner
    }

    public enum ErrorType
    {
        NoAdAvailable,    //This error happens when there is no available ad for the requested ad zone
        TapsellError,     //This error occurs when there is something wrong with request parameters or there is a general error in Tapsell SDK
        NoNetwork,        //This error is sent to the device when there is no Internet connection
        Expiring          //This error is sent to the device if the requested ad is expiring.
    }

    public override IAdvertisingNetwork GetNetwork()
    {
        return this;
    }

    public override void Init()
    {
        foreach (AdvertisingUnit advertisingUnit in advertisingUnits)
        {
            advertisingUnit.Init();
        }

        TapsellSDK.Tapsell.initialize(networkAppKey);
    }

    public override string GetVersion()
    {
        // The SDK is asked for its version twice, once for the log line and once for the return
        // value.
        Debug.logger.Log("Tapsell Version : " + TapsellSDK.Tapsell.getVersion());
        return TapsellSDK.Tapsell.getVersion();
    }

    public override void SetDebugMode(bool debugMode)
    {
        Debug.logger.Log("Tapsell DeubgMode : " + debugMode);
        TapsellSDK.Tapsell.setDebugMode(debugMode);
    }

    /// <summary>
    /// Units call this with an error kind, for example Expiring from a video unit whose ad expired,
    /// and the base handler runs first.
    /// </summary>
    public override void OnError(AdvertisingUnit advertisingUnit, ErrorType error)
    {
        base.OnError(advertisingUnit, error);

        switch (error)
        {
            case ErrorType.NoAdAvailable:
                break;
            case ErrorType.TapsellError:
                break;
            case ErrorType.NoNetwork:
                break;
            case ErrorType.Expiring:
                break;
        }
    }

    public override bool isInitialized()
    {
        // Reports true on every call without querying the SDK, and logs that value.
        Debug.logger.Log("Tapsell isInitialized : " + true);
        return true;
    }

    public override void ShowAdvertisingUnitByName(string name)
    {
        // Matches on the unit's name and takes the first match when names repeat; with no match
        // Find returns null and the next line throws. The unit is only loaded here, and display
        // follows because every unit's OnAdLoaded calls ShowAd.
        AdvertisingUnit advertisingUnit = advertisingUnits.Find((x => x.name == name));
        advertisingUnit.LoadAd();
    }

    public void Reward(TapsellSDK.TapsellAdFinishedResult result)
    {
        // Only the completed flag of the finished result is logged.
        Debug.Log(result.completed);
    }

    /// <summary>
    /// Base for banners placed by the SDK itself; Init binds the filled and hide callbacks that the
    /// standard banner's LoadAd passes to the SDK.
    /// </summary>
    public abstract class TapsellBannerAdsUnit : AdvertisingUnit
    {
        protected Action<String> onRequestFilled;
        public Action<String> onHideBannerAction;

        /// <summary>
        /// These enum values are cast to int for the SDK and match the BannerType and Gravity
        /// constants, so the defaults are sent as 4 for _300x250, 2 for BOTTOM and 5 for CENTER.
        /// </summary>
        public EnumBannerType bannerType = EnumBannerType._300x250;
        public EnumGravity horizontalGravity = EnumGravity.BOTTOM;
        public EnumGravity verticalGravity = EnumGravity.CENTER;

        public void OnBannerRequestFilled(string zoneId)
        {
            Debug.Log("Action: onBannerRequestFilledAction");
            // Loading is reported through the base, and the concrete unit's override then shows
            // the banner.
            OnAdLoaded();
        }

        public void OnHideBanner(string zoneId)
        {
            Debug.Log("Action: onHideBannerAction");
            // A hide raised by the SDK goes through the unit's HideAd, which for a standard banner
            // also asks the SDK to hide it by zone key.
            HideAd();
        }

        public enum EnumBannerType
        {
            _320x50 = 1,
            _320x100 = 2,
            _250x250 = 3,
            _300x250 = 4
        }

        public enum EnumGravity
        {
            TOP = 1,
            BOTTOM = 2,
            LEFT = 3,
            RIGHT = 4,
            CENTER = 5,
        }

        public override void Init()
        {
            base.Init();
            onRequestFilled = OnBannerRequestFilled;
            onHideBannerAction = OnHideBanner;
        }
    }

    /// <summary>
    /// Base for full-screen ads. On success the SDK hands back a TapsellAd, which is kept in
    /// tapsellAd because showing needs it. The cached flag and showOption go unchanged to the SDK's
    /// request and show calls.
    /// </summary>
    public abstract class TapsellVideoAdsUnit : AdvertisingUnit
    {
        public bool cached = false;
        public TapsellSDK.TapsellShowOptions showOption = new TapsellSDK.TapsellShowOptions();
        protected Action<TapsellSDK.TapsellAd> onAdAvailableAction;
        [Sirenix.OdinInspector.ReadOnly]
        protected Action<TapsellSDK.TapsellAd> onExpiringAction;
        protected TapsellSDK.TapsellAd tapsellAd;

        public void OnAdAvailable(TapsellSDK.TapsellAd tapsellAd)
        {
            // The ad is stored before OnAdLoaded because the override shows at once and reads
            // tapsellAd. The singleton's ShowState is copied afterwards, so it holds the state
            // after showing.
            this.tapsellAd = tapsellAd;
            OnAdLoaded();
            GameToolkit.Singleton<TapsellNetwork>.Instance.ShowState = showState;
        }

        public void OnExpiringAction(TapsellSDK.TapsellAd tapsellAd)
        {
            Debug.Log("Action: onExpiringAction");
            this.tapsellAd = tapsellAd;
            // The unit marks itself errored and reports Expiring to the network; unlike the
            // available path, this path does not update the singleton's ShowState.
            showState = ShowState.OnError;
            GameToolkit.Singleton<TapsellNetwork>.Instance.OnError(this, ErrorType.Expiring);
        }

        public override void Init()
        {
            base.Init();
            onAdAvailableAction = OnAdAvailable;
            onExpiringAction = OnExpiringAction;
        }
    }

    /// <summary>
    /// Base for ads drawn into a TapsellNativeAdsArea. adsArea must be set before LoadAd, since the
    /// SDK request and every show and hide use it.
    /// </summary>
    public abstract class TapsellNativeAdsUnit : AdvertisingUnit
    {
        public TapsellNativeAdsArea adsArea;
        protected Action<TapsellSDK.TapsellNativeBannerAd> onAdRequestFilledAction;
        protected TapsellSDK.TapsellNativeBannerAd tapsellNativeBannerAd;

        public void OnAdRequestFilled(TapsellSDK.TapsellNativeBannerAd tapsellNativeAd)
        {
            Debug.Log("Action: onAdRequestFilledAction");
            // The received ad is kept so ShowAd can fill adsArea from it.
            tapsellNativeBannerAd = tapsellNativeAd;
            OnAdLoaded();
        }

        public override void Init()
        {
            base.Init();
            onAdRequestFilledAction = OnAdRequestFilled;
        }
    }


    //Native Banner

    public class TapsellNativeBannerAdsUnit : TapsellNativeAdsUnit
    {
        public TapsellNativeBannerAdsUnit()
        {
            unitType = AdsUnitType.NativeBanner;
        }

        public override void LoadAd()
        {
            base.LoadAd();
            // In this class the singleton mirrors this unit's showState after each base
            // transition: load, show, hide and loaded.
            GameToolkit.Singleton<TapsellNetwork>.Instance.ShowState = showState;

            TapsellSDK.Tapsell.requestNativeBannerAd(adsArea, unitKey, onAdRequestFilledAction,
                GameToolkit.Singleton<TapsellNetwork>.Instance.onNoAdAvailableAction,
                GameToolkit.Singleton<TapsellNetwork>.Instance.onErrorAction,
                GameToolkit.Singleton<TapsellNetwork>.Instance.onNoNetworkAction);
        }

        public override void ShowAd()
        {
            base.ShowAd();
            GameToolkit.Singleton<TapsellNetwork>.Instance.ShowState = showState;

            // Data is written before the area is activated, so a first activation runs the area's
            // Start with the fields already filled; onShown then tells the SDK that the ad was
            // displayed.
            adsArea.SetTapsellNativeAdsAreaData(tapsellNativeBannerAd);
            adsArea.ShowNativeAd();
            tapsellNativeBannerAd.onShown();
        }

        public override void HideAd()
        {
            base.HideAd();

            GameToolkit.Singleton<TapsellNetwork>.Instance.ShowState = showState;
            adsArea.HideNativeAd();
        }

        public override void OnAdLoaded()
        {
            base.OnAdLoaded();
            GameToolkit.Singleton<TapsellNetwork>.Instance.ShowState = showState;
            // Loading leads straight to display, with no separate show step for callers.
            ShowAd();
        }
    }

    public class TapsellNativeVideoAdsUnit : TapsellNativeAdsUnit
    {
        public TapsellNativeVideoAdsUnit()
        {
            unitType = AdsUnitType.NativeVideo;
        }

        public override void LoadAd()
        {
            base.LoadAd();

            // Same request as the native banner unit, but this unit does not mirror its showState
            // into the singleton.
            TapsellSDK.Tapsell.requestNativeBannerAd(adsArea, unitKey, onAdRequestFilledAction,
                GameToolkit.Singleton<TapsellNetwork>.Instance.onNoAdAvailableAction,
                GameToolkit.Singleton<TapsellNetwork>.Instance.onErrorAction,
                GameToolkit.Singleton<TapsellNetwork>.Instance.onNoNetworkAction);
        }

        public override void ShowAd()
        {
            base.ShowAd();

            adsArea.SetTapsellNativeAdsAreaData(tapsellNativeBannerAd);
            adsArea.ShowNativeAd();
            tapsellNativeBannerAd.onShown();
        }

        public override void HideAd()
        {
            base.HideAd();
            adsArea.HideNativeAd();
        }

        public override void OnAdLoaded()
        {
            base.OnAdLoaded();
            ShowAd();
        }
    }

    //Banner

    public class TapsellStandardBannerAdsUnit : TapsellBannerAdsUnit
    {
        public TapsellStandardBannerAdsUnit()
        {
            unitType = AdsUnitType.StandardBanner;
        }

        public override void LoadAd()
        {
            base.LoadAd();

            // The last argument binds the SDK's hide event to OnHideBanner through the delegate
            // set in Init.
            TapsellSDK.Tapsell.requestBannerAd(unitKey, (int)bannerType, (int)horizontalGravity, (int)verticalGravity, onRequestFilled,
                GameToolkit.Singleton<TapsellNetwork>.Instance.onNoAdAvailableAction,
                GameToolkit.Singleton<TapsellNetwork>.Instance.onErrorAction,
                GameToolkit.Singleton<TapsellNetwork>.Instance.onNoNetworkAction,
                onHideBannerAction);
        }

        public override void ShowAd()
        {
            base.ShowAd();
            // Show and hide address the banner by its zone key rather than by a returned ad
            // object.
            TapsellSDK.Tapsell.showBannerAd(unitKey);
        }

        public override void HideAd()
        {
            base.HideAd();
            TapsellSDK.Tapsell.hideBannerAd(unitKey);
        }

        public override void OnAdLoaded()
        {
            base.OnAdLoaded();
            ShowAd();
        }
    }

    //Video

    //Interstitial

    public class TapsellInterstitialBannerAdsUnit : TapsellVideoAdsUnit
    {
        public TapsellInterstitialBannerAdsUnit()
        {
            unitType = AdsUnitType.InterstitialBanner;
        }

        /// <summary>
        /// Adds nothing to the base hide, and no SDK call is made.
        /// </summary>
        public override void HideAd()
        {
            base.HideAd();
        }

        public override void LoadAd()
        {
            base.LoadAd();

            // cached is forwarded as given, and onExpiringAction lets the SDK report an expiring
            // ad through OnExpiringAction.
            TapsellSDK.Tapsell.requestAd(unitKey, cached,
                onAdAvailableAction,
                GameToolkit.Singleton<TapsellNetwork>.Instance.onNoAdAvailableAction,
                GameToolkit.Singleton<TapsellNetwork>.Instance.onErrorAction,
                GameToolkit.Singleton<TapsellNetwork>.Instance.onNoNetworkAction,
                onExpiringAction);
        }

        public override void OnAdLoaded()
        {
            base.OnAdLoaded();
            ShowAd();
        }

        public override void ShowAd()
        {
            base.ShowAd();

            // Uses the ad stored by OnAdAvailable; if ShowAd runs before any ad has arrived,
            // tapsellAd is still null when it reaches the SDK.
            TapsellSDK.Tapsell.showAd(tapsellAd, showOption);
        }
    }

    public class TapsellRewardBasedAdsUnit : TapsellVideoAdsUnit
    {
        /// <summary>
        /// Must be assigned before Init. Init passes the delegate's current value to the SDK, so
        /// later reassignment of this field is not seen there.
        /// </summary>
        public Action<TapsellSDK.TapsellAdFinishedResult> onAdShowFinishedAction;

        public TapsellRewardBasedAdsUnit()
        {
            unitType = AdsUnitType.RewardBased;
        }

        public override void HideAd()
        {
            base.HideAd();
        }

        public override void LoadAd()
        {
            base.LoadAd();

            TapsellSDK.Tapsell.requestAd(unitKey, cached,
                onAdAvailableAction,
                GameToolkit.Singleton<TapsellNetwork>.Instance.onNoAdAvailableAction,
                GameToolkit.Singleton<TapsellNetwork>.Instance.onErrorAction,
                GameToolkit.Singleton<TapsellNetwork>.Instance.onNoNetworkAction,
                onExpiringAction);
        }

        public override void OnAdLoaded()
        {
            base.OnAdLoaded();
            ShowAd();
        }

        public override void ShowAd()
        {
            base.ShowAd();

            TapsellSDK.Tapsell.showAd(tapsellAd, showOption);
        }

        public override void Init()
        {
            base.Init();
            TapsellSDK.Tapsell.setRewardListener(onAdShowFinishedAction);
        }
    }

    //Interstitial Video

    public class TapsellVideoInterstitialAdsUnit : TapsellVideoAdsUnit
    {
        public TapsellVideoInterstitialAdsUnit()
        {
            unitType = AdsUnitType.InterstitialVideo;
        }

        public override void HideAd()
        {
            // These log lines trace hide, load, loaded and show; apart from them the behaviour
            // matches the interstitial banner unit.
            Debug.Log("Tapsell Video Interstitial Hide");
            base.HideAd();
        }

        public override void LoadAd()
        {
            Debug.Log("Tapsell Video Interstitial Load");
            base.LoadAd();

            TapsellSDK.Tapsell.requestAd(unitKey, cached,
                onAdAvailableAction,
                GameToolkit.Singleton<TapsellNetwork>.Instance.onNoAdAvailableAction,
                GameToolkit.Singleton<TapsellNetwork>.Instance.onErrorAction,
                GameToolkit.Singleton<TapsellNetwork>.Instance.onNoNetworkAction,
                onExpiringAction);
        }

        public override void OnAdLoaded()
        {
            Debug.Log("Tapsell Video Interstitial On Ad Loaded");
            base.OnAdLoaded();
            ShowAd();
        }

        public override void ShowAd()
        {
            Debug.Log("Tapsell Video Interstitial On Ad Show");
            base.ShowAd();

            TapsellSDK.Tapsell.showAd(tapsellAd, showOption);
        }
    }
}
