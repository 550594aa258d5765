/*
 * Fills a native ad layout with one ad's texts and images and makes the layout clickable. A unit
 * calls SetTapsellNativeAdsAreaData with a loaded ad and then ShowNativeAd. The six show flags
 * decide both which elements Start leaves active and which ones the data call writes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TapsellNativeAdsArea : MonoBehaviour
{
    [HideInInspector]
    public Text title;

    [HideInInspector]
    public Text description;

    [HideInInspector]
    public Text invite;

    [HideInInspector]
    public Image landscape;

    [HideInInspector]
    public Image portrait;

    [HideInInspector]
    public Image icon;

    [HideInInspector]
    public Button clickArea;

    /// <summary>
    /// Every UI reference must be set, including those for hidden elements, because Start touches
    /// all six and the data call always uses clickArea.
    /// </summary>
    public bool showTitle = false;
    public bool showDescription = false;
    public bool showInvite = false;
    public bool showLandscape = false;
    public bool showPortrait = false;
    public bool showIcon = false;

    public void SetTapsellNativeAdsAreaData(TapsellSDK.TapsellNativeBannerAd tapsellNativeAd)
    {
        if (showTitle)
            title.text = System.Collections.Fa.faConvert(tapsellNativeAd.getTitle());
        if (showDescription)
            description.text = System.Collections.Fa.faConvert(tapsellNativeAd.getDescription());
        if (showInvite)
            invite.text = System.Collections.Fa.faConvert(tapsellNativeAd.getCallToAction());
        if (showLandscape)
            landscape.sprite = ConvertToSprite(tapsellNativeAd.getLandscapeBannerImage());
        if (showPortrait)
            portrait.sprite = ConvertToSprite(tapsellNativeAd.getPortraitBannerImage());
        if (showIcon)
            icon.sprite = ConvertToSprite(tapsellNativeAd.getIcon());

        // Replacing the event rather than adding to it drops earlier listeners, so after a new ad
        // is shown a click reports only the current ad.
        clickArea.onClick = new Button.ButtonClickedEvent();
        clickArea.onClick.AddListener(() =>
        {
            tapsellNativeAd.onClicked();
        });
    }

    public void HideNativeAd()
    {
        this.gameObject.SetActive(false);
        Debug.Log("Action: onHideNativeAdsAction");
    }

    public void ShowNativeAd()
    {
        this.gameObject.SetActive(true);
        Debug.Log("Action: onShowNativeAdsAction");
    }

    public Sprite ConvertToSprite(Texture2D texture)
    {
        // The rect spans the whole texture and the pivot is its lower-left corner; a 256x128
        // texture gives Rect(0,0,256,128). A null texture throws when its width is read.
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
    }

    void Start()
    {
        // Runs once, before the first frame the object is active. A layout kept inactive until
        // ShowNativeAd therefore has its elements toggled at that point, after its data was
        // written.
        title.gameObject.SetActive(showTitle);
        description.gameObject.SetActive(showDescription);
        invite.gameObject.SetActive(showInvite);
        landscape.gameObject.SetActive(showLandscape);
        portrait.gameObject.SetActive(showPortrait);
        icon.gameObject.SetActive(showIcon);
    }
}
