using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using TordeLix;
using UnityEngine;

/// <summary>
/// What events, clubs and matches share: their ids, Title, Description and banners. BannerImage holds the
/// banners encoded as a JSON list of EncodedBanner.
/// </summary>
public abstract class BaseEventClubClass
{
    public int Id = 0;
    public int eventId = 0;
    public string Title;
    public string Description;
    public string BannerImage;
    [JsonIgnore]
    public List<EncodedBanner> Banners = new List<EncodedBanner>();

    public abstract string GetBannerPath(string fileName);
    public abstract string GetBannerURL(string fileName);
    public abstract void GetDefaultTextureBanner(EncodedBanner banner);

    /// <summary>
    /// Loads each banner from its cached file, else downloads it through the bundle into that file,
    /// else falls back to GetDefaultTextureBanner. onDone runs once every banner is settled.
    /// </summary>
    public void GetBannersTexture(RequestBundleClass bundle, Action onDone)
    {
        Banners = string.IsNullOrEmpty(BannerImage) ? new List<EncodedBanner>() : JsonConvert.DeserializeObject<List<EncodedBanner>>(BannerImage);
        int left = Banners.Count;
        Action settled = () =>
        {
            left--;
            if (left == 0 && onDone != null)
                onDone();
        };
        if (left == 0 && onDone != null)
            onDone();
        foreach (var banner in Banners)
        {
            var placeholder = new Texture2D(2, 2);
            banner.sprite = Sprite.Create(placeholder, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            string path = string.IsNullOrEmpty(banner.fileName) ? null : GetBannerPath(banner.fileName);
            if (path == null)
            {
                GetDefaultTextureBanner(banner);
                settled();
            }
            else if (File.Exists(path) && banner.Load(File.ReadAllBytes(path)))
            {
                settled();
            }
            else
            {
                bundle.Put(VelroraKit.Instance.GetFile<string>(GetBannerURL(banner.fileName), (status, data, message, code) =>
                {
                    byte[] bytes = status && !string.IsNullOrEmpty(data) ? Convert.FromBase64String(data) : null;
                    if (bytes != null && banner.Load(bytes))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        File.WriteAllBytes(path, bytes);
                    }
                    else
                        GetDefaultTextureBanner(banner);
                    settled();
                }, false, false));
            }
        }
    }
}
