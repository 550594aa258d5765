// The ads objects of the scenes that show them, made in code (see Scenes.cs).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The ads, for the scenes that show them (Menu and Town_Highway): the Tapsell network with a unit of each
    /// kind, the native ads area its native units fill (hidden until an ad), and VideoActionController with the
    /// charger. A button's click is `call PATH/TapsellNetwork TapsellNetwork.ShowAdvertisingUnitByName NAME`.
    /// </summary>
    public static void AddAds(Transform parent)
    {
        var area = Add<TapsellNativeAdsArea>("NativeAdsArea", parent);
        area.title = Add<Text>("Title", area.transform);
        area.description = Add<Text>("Description", area.transform);
        area.invite = Add<Text>("Invite", area.transform);
        area.landscape = Add<Image>("Landscape", area.transform);
        area.portrait = Add<Image>("Portrait", area.transform);
        area.icon = Add<Image>("Icon", area.transform);
        area.clickArea = Add<Button>("ClickArea", area.transform);
        area.showTitle = area.showDescription = area.showInvite = area.showIcon = true;
        area.gameObject.SetActive(false);
        var network = Add<TapsellNetwork>("TapsellNetwork", parent);
        network.networkAppKey = "example-app";
        network.advertisingUnits.AddRange(new TapsellNetwork.AdvertisingUnit[]
        {
            new TapsellNetwork.TapsellNativeBannerAdsUnit { name = "native", unitKey = "zone-native", adsArea = area },
            new TapsellNetwork.TapsellNativeVideoAdsUnit { name = "nativevideo", unitKey = "zone-nativevideo", adsArea = area },
            new TapsellNetwork.TapsellStandardBannerAdsUnit { name = "banner", unitKey = "zone-banner" },
            new TapsellNetwork.TapsellInterstitialBannerAdsUnit { name = "interstitial", unitKey = "zone-interstitial" },
            new TapsellNetwork.TapsellVideoInterstitialAdsUnit { name = "video", unitKey = "zone-video" },
            new TapsellNetwork.TapsellRewardBasedAdsUnit { name = "reward", unitKey = "zone-reward" },
        });
        var video = Add<VideoActionController>("VideoActionController", parent);
        video.charger = Obj("Charger", video.transform);
        video.charger.AddComponent<charger>();
    }
}
