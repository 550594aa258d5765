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
        GameObject Child(Transform under, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(under);
            return child;
        }

        var area = Child(parent, "NativeAdsArea").AddComponent<TapsellNativeAdsArea>();
        area.title = Child(area.transform, "Title").AddComponent<Text>();
        area.description = Child(area.transform, "Description").AddComponent<Text>();
        area.invite = Child(area.transform, "Invite").AddComponent<Text>();
        area.landscape = Child(area.transform, "Landscape").AddComponent<Image>();
        area.portrait = Child(area.transform, "Portrait").AddComponent<Image>();
        area.icon = Child(area.transform, "Icon").AddComponent<Image>();
        area.clickArea = Child(area.transform, "ClickArea").AddComponent<Button>();
        area.showTitle = area.showDescription = area.showInvite = area.showIcon = true;
        area.gameObject.SetActive(false);
        var network = Child(parent, "TapsellNetwork").AddComponent<TapsellNetwork>();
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
        var video = Child(parent, "VideoActionController").AddComponent<VideoActionController>();
        video.charger = Child(video.transform, "Charger");
        video.charger.AddComponent<charger>();
    }
}
