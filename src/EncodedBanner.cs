using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// One banner of an event, club or match: its kind, its file and the built-in image used when the
/// file can't be had.
/// </summary>
public class EncodedBanner
{
    public EventImageType type;
    public string fileName;
    public BannerDefaultImage defaultImage;
    [JsonIgnore]
    public Sprite sprite;

    /// <summary>
    /// Puts the image into the banner's texture; false when the bytes are no image.
    /// </summary>
    public bool Load(byte[] bytes)
    {
        return sprite.texture.LoadImage(bytes);
    }
}
