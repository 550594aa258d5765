/*
 * An event or match from the backend: SetExtra parses its Description JSON into extra, and the
 * banner overrides keep cached files, downloads and fallback images under Banner/Matchs/.
 */
using Newtonsoft.Json;
using TordeLix;
using UnityEngine;

public class EventMatchClass : EventMatchBaseClass
{
    public EventExtraData extra = null;

    public void SetExtra()
    {
        // With an empty Description, extra stays null; JSON members the type lacks are skipped
        // instead of failing.
        if (string.IsNullOrEmpty(Description) == false)
            extra = JsonConvert.DeserializeObject<EventExtraData>(Description, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            });
    }

    public override string GetBannerPath(string fileName)
    {
        return System.IO.Path.Combine(Application.persistentDataPath, "Banner/Matchs/" + fileName);
    }

    public override string GetBannerURL(string fileName)
    {
        return RequestHelper.Instance.PanelUrl + "Content/Banner/Matchs/" + fileName;
    }

    public override void GetDefaultTextureBanner(EncodedBanner banner)
    {
        // MatchDeActive banners get the DeActiveBanner image and every other type ActiveBanner, so
        // a defaultImage X loads Events/XActiveBanner.
        string state = banner.type == EventImageType.MatchDeActive ? "DeActiveBanner" : "ActiveBanner";
        banner.sprite = Resources.Load<Sprite>("Events/" + banner.defaultImage.ToString() + state);
    }
}
