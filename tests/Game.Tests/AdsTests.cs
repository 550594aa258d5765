// J22 ads: the Tapsell network's units through the Tapsell stand-in, and VideoActionController's handlers.
using System.Collections.Generic;
using TapsellSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdsTests : GameTest
{
    public AdsTests()
    {
        Tapsell.Reset();
        Scenes.AddAds(new GameObject("Ads").transform);
        Do("run 0.1");
    }

    /// <summary>
    /// Looked up again on each access rather than cached. Unit gives null when no unit has that
    /// name, since List.Find returns the default.
    /// </summary>
    static TapsellNetwork Network { get { return Obj("Ads/TapsellNetwork").GetComponent<TapsellNetwork>(); } }

    static TapsellNetwork.AdvertisingUnit Unit(string name) { return Network.advertisingUnits.Find(x => x.name == name); }

    /// <summary>
    /// Calls ShowAdvertisingUnitByName through the Do command language, runs 0.1 s, and returns
    /// what LogsOf gathered over both commands.
    /// </summary>
    List<string> Show(string unit)
    {
        return LogsOf(() => Do("call Ads/TapsellNetwork TapsellNetwork.ShowAdvertisingUnitByName " + unit, "run 0.1"));
    }

    /// <summary>
    /// Two fills are queued for the same zone and the unit is shown twice. The area must carry the
    /// second ad's texts and its exact Texture2D instance. Both ads count as shown, but a click
    /// reaches only the second.
    /// </summary>
    [Fact]
    public void NativeFillFillsTheAreaAndOnlyTheLatestAdGetsTheClick()
    {
        var icon = new Texture2D(2, 2);
        var first = new TapsellNativeBannerAd { title = "Old", description = "Old ad", callToAction = "Open", icon = new Texture2D(2, 2) };
        var second = new TapsellNativeBannerAd { title = "Racer", description = "Fast cars", callToAction = "Install", icon = icon };
        Tapsell.QueueFill("zone-native", first);
        Tapsell.QueueFill("zone-native", second);
        Show("native");
        Show("native");

        Assert.True(Obj("Ads/NativeAdsArea").activeSelf);
        Assert.Equal("Racer", Obj("Ads/NativeAdsArea/Title").GetComponent<Text>().text);
        Assert.Equal("Fast cars", Obj("Ads/NativeAdsArea/Description").GetComponent<Text>().text);
        Assert.Equal("Install", Obj("Ads/NativeAdsArea/Invite").GetComponent<Text>().text);
        Assert.Same(icon, Obj("Ads/NativeAdsArea/Icon").GetComponent<Image>().sprite.texture);
        Assert.False(Obj("Ads/NativeAdsArea/Portrait").activeSelf);
        Assert.True(first.shown && second.shown);

        Obj("Ads/NativeAdsArea/ClickArea").GetComponent<Button>().OnPointerClick(null);
        Assert.Equal(0, first.clicks);
        Assert.Equal(1, second.clicks);
    }

    /// <summary>
    /// CloseBanner alone must hide the banner, run onHideBannerAction and turn the unit's state
    /// back to OnHide.
    /// </summary>
    [Fact]
    public void BannerFillIsShownUntilItsCloseHidesIt()
    {
        Tapsell.QueueFill("zone-banner");
        Assert.Contains("Tapsell: banner of zone zone-banner shown", Show("banner"));
        Assert.Equal(ShowState.OnShow, Unit("banner").showState);

        var closing = LogsOf(() => Tapsell.CloseBanner("zone-banner"));
        Assert.Contains("Tapsell: banner of zone zone-banner hidden", closing);
        Assert.Contains("Action: onHideBannerAction", closing);
        Assert.Equal(ShowState.OnHide, Unit("banner").showState);
    }

    [Fact]
    public void VideoFillIsShown()
    {
        Tapsell.QueueFill("zone-video");
        Assert.Contains(Show("video"), line => line.EndsWith(" of zone zone-video shown"));
        Assert.Equal(ShowState.OnShow, Network.ShowState);
    }

    /// <summary>
    /// With nothing queued, native, banner and video each log "No Ad". A queued NoNetwork gives
    /// "NoNetwork", and a blank unitKey gives "Error on ad".
    /// </summary>
    [Fact]
    public void UnfilledAndFailedRequestsReachTheVideoActionControllerHandlers()
    {
        foreach (var unit in new[] { "native", "banner", "video" })
            Assert.Contains("No Ad", Show(unit));

        Tapsell.QueueNoNetwork("zone-reward");
        Assert.Contains("NoNetwork", Show("reward"));

        Unit("interstitial").unitKey = "";
        Assert.Contains("Error on ad", Show("interstitial"));
    }

    /// <summary>
    /// leftgames starts at 2. The first two fills each lack completed or rewarded, so the count
    /// stays 2. The third has both and raises it to 3, which also shows the fills are used in queue
    /// order.
    /// </summary>
    [Fact]
    public void OnlyARewardedCompletedVideoAddsACharge()
    {
        PrefsManager.leftgames = 2;
        Tapsell.QueueFill("zone-reward", completed: true, rewarded: false);
        Tapsell.QueueFill("zone-reward", completed: false, rewarded: true);
        Tapsell.QueueFill("zone-reward", completed: true, rewarded: true);
        Show("reward");
        Show("reward");
        Assert.Equal(2, PrefsManager.leftgames);

        Show("reward");
        Assert.Equal(3, PrefsManager.leftgames);
    }
}
