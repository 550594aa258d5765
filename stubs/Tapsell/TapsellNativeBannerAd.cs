// Stand-in for the Tapsell ad service's native banner ad (TapsellSDK.TapsellNativeBannerAd; the SDK and
// Tapsell's servers are not available here): the texts and images of a native fill, as the test that queues it
// sets them, and the shown and click reports the game makes to the service.
using UnityEngine;

namespace TapsellSDK
{
    public class TapsellNativeBannerAd
    {
        public string adId, zoneId, title, description, callToAction;
        public Texture2D icon, portraitBannerImage, landscapeBannerImage;

        public bool shown { get; private set; }
        public int clicks { get; private set; }

        public string getTitle() { return title; }
        public string getDescription() { return description; }
        public string getCallToAction() { return callToAction; }
        public Texture2D getIcon() { return icon; }
        public Texture2D getPortraitBannerImage() { return portraitBannerImage; }
        public Texture2D getLandscapeBannerImage() { return landscapeBannerImage; }

        public void onShown()
        {
            shown = true;
            Debug.Log("Tapsell: native ad " + adId + " of zone " + zoneId + " shown");
        }

        public void onClicked()
        {
            clicks++;
            Debug.Log("Tapsell: native ad " + adId + " of zone " + zoneId + " clicked");
        }
    }
}
