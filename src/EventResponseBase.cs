/*
 * Event data models read with Newtonsoft.Json from server responses and from the disk cache. An
 * event parses its Description JSON into extra, sets start and end dates from timestamps, and
 * writes itself to events/event_<Id>/configuration.json. GetFullInfo builds a request that, on
 * response, stamps each club and match with the event's eventId, parses their extras and fetches
 * their banners, with each download resaving the event. Events and clubs keep banners in separate
 * Banner folders and fall back to bundled Resources sprites when no image is loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text;
using System.IO;
using TordeLix;
using DG.Tweening;

public class EventResponseBase : EventMatchBaseClass
{
    public int GameId = 0;
    public int MyClubId = 0;
    public EventExtraData extra = null;
    public EventResponseClass fullInfo = null;
    /// <summary>
    /// Set true by GetFullInfo on codes 200 or 205 and false on 203.
    /// </summary>
    public bool status = true;
    /// <summary>
    /// Excluded from JSON, so it is neither written to the cache file nor read back.
    /// </summary>
    [JsonIgnore]
    public eventPlayerData playerData = new eventPlayerData();

    /// <summary>
    /// A non-empty Description replaces extra on every call; an empty one keeps the extra already
    /// held.
    /// </summary>
    public void SetTodayMatchQuota()
    {
        if (string.IsNullOrEmpty(Description) == false)
            extra = JsonConvert.DeserializeObject<EventExtraData>(Description, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            });
        // An event with no Description, and no earlier extra, gets empty extra data for its dates.
        if (extra == null)
            extra = new EventExtraData();
        extra.StartDate = DateTimeUtility.UnixTimeStampToDateTime(StartedAt);
        extra.EndDate = DateTimeUtility.UnixTimeStampToDateTime(EndedAt);
    }
    
    public void SaveIntoCache()
    {
        // The folder name matches what EventManager enumerates: an event with Id 7 is written to
        // events/event_7/configuration.json.
        string path = System.IO.Path.Combine(Application.persistentDataPath, "events/event_" + Id.ToString() + "/configuration.json");
        // File.WriteAllBytes needs the folder to exist; CreateDirectory does nothing when it
        // already does.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // The whole object is written, including fullInfo and extra, so a reload restores the full
        // details without a request.
        File.WriteAllBytes(path, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(this)));
    }

    public void DeleteCache()
    {
        string path = System.IO.Path.Combine(Application.persistentDataPath, "events/event_" + Id.ToString() + "/");
        // Removes the event's whole folder recursively; banner files under Banner/Events are left
        // in place.
        Directory.Delete(path, true);
    }

    /// <summary>
    /// The request is returned, not sent; the caller adds it to a bundle. Other status-true codes
    /// than 200, 205 and 203 leave the event unchanged.
    /// </summary>
    public RequestClass<EventResponseClass> GetFullInfo(RequestBundleClass rbc, bool forceRetry)
    {
        return VelroraKit.Instance.GetEvent(Id, (status, response, message, code) =>
        {
            if (status)
            {
                if(code == 200 || code == 205)
                {
                    this.status = true;
                    fullInfo = response;
                    foreach (EventClubClass club in fullInfo.Clubs)
                    {
                        club.eventId = eventId;
                        club.SetExtra();
                        // Banners are requested only for clubs and matches with a BannerImage, and
                        // each arrival rewrites this event's cache file.
                        if (string.IsNullOrEmpty(club.BannerImage) == false)
                            club.GetBannersTexture(rbc.ChildRBC, SaveIntoCache);
                    }

                    foreach (EventMatchClass match in fullInfo.Matchs)
                    {
                        match.eventId = eventId;
                        match.SetExtra();
                        if (string.IsNullOrEmpty(match.BannerImage) == false)
                            match.GetBannersTexture(rbc.ChildRBC, SaveIntoCache);
                    }
                    // Saving right away keeps fullInfo on disk even before any banner download
                    // finishes.
                    SaveIntoCache();
                }
                else if(code == 203)
                {
                    this.status = false;
                    DeleteCache();
                }
            }
        }, true, false, forceRetry);
    }

    /// <summary>
    /// The first pass looks for a sprite named by fileName, e.g. fileName "Cup" gives
    /// "Events/CupActiveBanner"; when that yields nothing, defaultImage's string form builds the
    /// name the same way.
    /// </summary>
    public override void GetDefaultTextureBanner(EncodedBanner banner)
    {
        if (string.IsNullOrEmpty(banner.fileName) == false)
        {
            switch (banner.type)
            {
                case EventImageType.EventActive:
                    banner.sprite = Resources.Load<Sprite>("Events/" + banner.fileName + "ActiveBanner");
                    break;

                case EventImageType.EventDeActive:
                    banner.sprite = Resources.Load<Sprite>("Events/" + banner.fileName + "DeActiveBanner");
                    break;

                case EventImageType.EventLogoTitle:
                    banner.sprite = Resources.Load<Sprite>("Events/TitleLogo");
                    break;
            }
        }

        // A 2x2 texture is the placeholder of a banner whose image was not loaded.
        if (banner.sprite == null || (banner.sprite.texture.width == 2 && banner.sprite.texture.height == 2))
        {
            switch (banner.type)
            {
                case EventImageType.EventActive:
                    banner.sprite = Resources.Load<Sprite>("Events/" + banner.defaultImage.ToString() + "ActiveBanner");
                    break;

                case EventImageType.EventDeActive:
                    banner.sprite = Resources.Load<Sprite>("Events/" + banner.defaultImage.ToString() + "DeActiveBanner");
                    break;

                case EventImageType.EventLogoTitle:
                    banner.sprite = Resources.Load<Sprite>("Events/TitleLogo");
                    break;
            }
        }
        Debug.Log("Event");
    }

    public override string GetBannerPath(string fileName)
    {
        return System.IO.Path.Combine(Application.persistentDataPath, "Banner/Events/" + fileName);
    }

    public override string GetBannerURL(string fileName)
    {
        // The same file name maps to a local file under Banner/Events and a remote path under
        // Content/Banner/Events of PanelUrl.
        return RequestHelper.Instance.PanelUrl + "Content/Banner/Events/" + fileName;
    }
}

public class EventClubClass : BaseEventClubClass
{
    public int ClubTypeId = 0;
    public ClubExtraData extra = null;
    public List<EventParametersClass> Parameters = new List<EventParametersClass>();

    /// <summary>
    /// Leaves extra unchanged when Description is empty, so it stays null unless set before.
    /// </summary>
    public void SetExtra()
    {
        if (string.IsNullOrEmpty(Description) == false)
            extra = JsonConvert.DeserializeObject<ClubExtraData>(Description, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            });
    }

    public override string GetBannerPath(string fileName)
    {
        return System.IO.Path.Combine(Application.persistentDataPath, "Banner/Clubs/" + fileName);
    }

    public override string GetBannerURL(string fileName)
    {
        return RequestHelper.Instance.PanelUrl + "Content/Banner/Clubs/" + fileName;
    }

    public override void GetDefaultTextureBanner(EncodedBanner banner)
    {
        // extra is null when SetExtra found an empty Description, which means no puck.
        if (extra != null && extra.puckId != -1)
        {
            string defaultPuck = string.Empty;
            switch (banner.type)
            {
                case EventImageType.ClubHomeLogo:
                    break;
                case EventImageType.ClubAwayLogo:
                    break;
            }
            
        }

        // When the loaded texture is the 2x2 placeholder, the sprite comes from Resources by
        // fileName, or "Flags/Blue_Home" when fileName is empty.
        if (banner.sprite.texture.height == 2 && banner.sprite.texture.width == 2)
        {
            if (string.IsNullOrEmpty(banner.fileName) == false)
                banner.sprite = Resources.Load<Sprite>(banner.fileName);
            else
            {
                banner.sprite = Resources.Load<Sprite>("Flags/Blue_Home");
            }
            Debug.Log("Club");
        }
    }
}

public class EventLeaderboardClass
{
    public string Title;
    public string Description;
    public int Id = 0;
}

public class EventParametersClass
{
    public string Title;
    public string Key;
    public string Tag;
    public List<EventLeaderboardClass> LeaderBoards = new List<EventLeaderboardClass>();
}

/// <summary>
/// Response of GetFullInfo; the Clubs and Matchs lists start empty and are the ones GetFullInfo
/// walks to stamp eventId and fetch banners.
/// </summary>
public class EventResponseClass : EventResponseBase
{
    public List<EventClubClass> Clubs = new List<EventClubClass>();
    public List<EventMatchClass> Matchs = new List<EventMatchClass>();
    public List<EventParametersClass> Parameters = new List<EventParametersClass>();
    public List<EventParametersClass> SharedParameters = new List<EventParametersClass>();
}
