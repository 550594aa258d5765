/*
 * Keeps the current event list and a disk cache under persistentDataPath/events/, one event_<Id>
 * folder per event holding configuration.json. GetEvents first reloads each cached event and
 * requests its banners, then asks the server for events and, on success, GetEventsData rebuilds
 * the list. ForceGetAllEvents deletes every cached folder first and passes true as the first flag
 * to GetAllEvent. GetEventsData saves each event, queues its banner and full-info requests on the
 * child bundle, then stores it.
 */
using DG.Tweening;
using TordeLix;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class EventManager
{
    public List<EventResponseBase> events = new List<EventResponseBase>();

    /// <summary>
    /// Creating the folder when missing lets Directory.GetDirectories in both loaders run on a
    /// first launch instead of throwing DirectoryNotFoundException.
    /// </summary>
    private string EventDataDir()
    {
        string path = System.IO.Path.Combine(Application.persistentDataPath, "events/");
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        return path;
    }

    /// <summary>
    /// Returns null when the folder has no configuration.json. SetTodayMatchQuota runs again after
    /// loading so extra and its dates are re-derived from Description and the timestamps.
    /// </summary>
    private EventResponseBase GetEvenMainCacheData(string eventDir)
    {
        string path = System.IO.Path.Combine(eventDir, "configuration.json");
        if (File.Exists(path))
        {
            string data = File.ReadAllText(path);
            EventResponseBase eventResponse = JsonConvert.DeserializeObject<EventResponseBase>(data, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            });
            if (eventResponse != null)
                eventResponse.SetTodayMatchQuota();
            return eventResponse;
        }
        return null;
    }

    public void GetEvents(RequestBundleClass rbc)
    {
        foreach (var eventDir in Directory.GetDirectories(EventDataDir()))
        {
            // Cached events only get their banners refreshed here and are resaved when the banners
            // arrive; they are not added to events, which only GetEventsData fills.
            var cachedEvent = GetEvenMainCacheData(eventDir);
            if (cachedEvent != null)
                cachedEvent.GetBannersTexture(rbc, cachedEvent.SaveIntoCache);
        }

        // On a failed request the callback does nothing, so events keeps whatever an earlier
        // successful call put in it.
        rbc.Put(VelroraKit.Instance.GetAllEvent(0, 10, (status, response, message, code) =>
        {
            if (status)
            {
                GetEventsData(rbc, response);
            }
        }, false, false, true));
    }

    public void ForceGetAllEvents(RequestBundleClass rbc)
    {
        foreach (var eventDir in Directory.GetDirectories(EventDataDir()))
            Directory.Delete(eventDir, true);

        rbc.Put(VelroraKit.Instance.GetAllEvent(0, 10, (status, response, message, code) =>
        {
            if (status)
            {
                GetEventsData(rbc, response);
            }
        }, true, false, true));
    }

    private void GetEventsData(RequestBundleClass rbc, List<EventResponseBase> soccerEvents)
    {
        if (soccerEvents != null)
        {
            // The fresh list replaces the events of an earlier call.
            events.Clear();
            foreach (EventResponseBase soccerEvent in soccerEvents)
            {
                // Copying Id into eventId lets GetFullInfo stamp the same value onto every club
                // and match of this event.
                soccerEvent.eventId = soccerEvent.Id;
                soccerEvent.SetTodayMatchQuota();
                // Saving before the banner request means the file exists even if no banner ever
                // arrives; the SaveIntoCache callback rewrites it once they do.
                soccerEvent.SaveIntoCache();
                soccerEvent.GetBannersTexture(rbc.ChildRBC, soccerEvent.SaveIntoCache);
                // The full-info request is only queued on the child bundle here; its response
                // later fills fullInfo and saves the event again.
                rbc.PutIntoChild(soccerEvent.GetFullInfo(rbc.ChildRBC, false));
                events.Add(soccerEvent);
            }
        }
    }
}
