/*
 * Checks the event pipeline. EventManager loads events with their clubs and matches, downloads
 * banners, caches banners and per-event configuration files under persistentDataPath, and falls
 * back to built-in sprites when needed. The backend is seeded with events, clubs and matches whose
 * banners are encoded as JSON. A manager call then runs for 0.2 of loop time before its events
 * list is read. Setting PanelUrl to DeadPanel makes panel requests fail, which separates banners
 * already on disk from built-in Resources fallbacks. The last two tests cover the prediction calls
 * and the bundled offline sample models.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PredictionModels;
using TordeLix;
using UnityEngine;
using VelroraServerStandIn;
using Xunit;

public class SdkEventTests : SdkTest
{
    /// <summary>
    /// Used as PanelUrl so that panel requests fail and only cached files or built-in images can
    /// supply banners.
    /// </summary>
    const string DeadPanel = "http://127.0.0.1:1/";

    /// <summary>
    /// xUnit builds a new instance for each test, so every test computes its event and match times
    /// from its own capture of the current Unix time.
    /// </summary>
    readonly long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    void GuestLogin()
    {
        Assert.True(Call<UserModel>(cb => Kit.AnonymousLogin("Fan", cb)).Status);
    }

    /// <summary>
    /// Serializes (type, file, fallback) triples as an EncodedBanner array, the form the backend
    /// seeding calls take as banner data.
    /// </summary>
    static string Banners(params (EventImageType type, string file, BannerDefaultImage fallback)[] banners)
    {
        return JsonConvert.SerializeObject(banners.Select(b => new EncodedBanner { type = b.type, fileName = b.file, defaultImage = b.fallback }));
    }

    static string InData(string path) { return Path.Combine(Application.persistentDataPath, path); }

    /// <summary>
    /// Registers an 8×8 sprite under a resource path. The tests use Assert.Same against it to prove
    /// that the fallback picked exactly this sprite.
    /// </summary>
    static Sprite BuiltIn(string path)
    {
        return Resources.Register(path, Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f)));
    }

    /// <summary>
    /// Reads the cached configuration the manager wrote for one event.
    /// </summary>
    static EventResponseBase Cached(int eventId)
    {
        return JsonConvert.DeserializeObject<EventResponseBase>(File.ReadAllText(InData("events/event_" + eventId + "/configuration.json")));
    }

    /// <summary>
    /// Texture width tells where a banner came from: the tests expect 4 for banners downloaded from
    /// the backend, 3 for the pre-written cache file, and 8 for built-ins.
    /// </summary>
    static int Side(EncodedBanner banner) { return banner.sprite.texture.width; }

    // J19

    [Fact]
    public void GetEvents_LoadsFullInfoAndDownloadsBannersIntoTheCacheThenReusesThem()
    {
        // The event runs from 100 seconds ago to one day ahead.
        int cup = backend.AddEvent("World Cup", now - 100, now + 86400, "{}", 0, "Coin", Banners((EventImageType.EventActive, "cup.png", BannerDefaultImage.EventWorldCup)));
        int iran = backend.AddClub(cup, "Iran", "{}", Banners((EventImageType.ClubHomeLogo, "iran.png", BannerDefaultImage.Iran)));
        int spain = backend.AddClub(cup, "Spain");
        int match = backend.AddMatch(cup, iran, spain, now + 3600, 0, null, "{}", Banners((EventImageType.MatchStadium, "azadi.png", BannerDefaultImage.MatchFirstClass)));
        GuestLogin();

        var manager = new EventManager();
        manager.GetEvents(new RequestBundleClass());
        Do("run 0.2");

        var ev = manager.events.Single();
        Assert.Equal(cup, ev.eventId);
        Assert.Equal("World Cup", ev.Title);
        Assert.Equal(new[] { "Iran", "Spain" }, ev.fullInfo.Clubs.Select(c => c.Title));
        Assert.Equal(new[] { iran, spain }, ev.fullInfo.Clubs.Select(c => c.Id));
        // Clubs and matches carry their event's id.
        Assert.Equal(cup, ev.fullInfo.Clubs[0].eventId);
        Assert.Equal(match, ev.fullInfo.Matchs.Single().Id);
        Assert.Equal(cup, ev.fullInfo.Matchs[0].eventId);
        Assert.Equal(4, Side(ev.Banners.Single()));
        Assert.Equal(4, Side(ev.fullInfo.Clubs[0].Banners.Single()));
        Assert.Equal(4, Side(ev.fullInfo.Matchs[0].Banners.Single()));
        // Downloaded banners are stored in separate Events, Clubs and Matchs folders, and the
        // configuration cache keeps both clubs.
        Assert.True(File.Exists(InData("Banner/Events/cup.png")));
        Assert.True(File.Exists(InData("Banner/Clubs/iran.png")));
        Assert.True(File.Exists(InData("Banner/Matchs/azadi.png")));
        Assert.Equal(2, Cached(cup).fullInfo.Clubs.Count);

        // A club is added after the first load and the panel is made unreachable. The new manager
        // still gets all three clubs, takes its banners from the cached files, and rewrites the
        // cache with 3 clubs.
        int brazil = backend.AddClub(cup, "Brazil");
        RequestHelper.Instance.PanelUrl = DeadPanel;
        var later = new EventManager();
        later.GetEvents(new RequestBundleClass());
        Do("run 0.2");

        ev = later.events.Single();
        Assert.Equal(new[] { iran, spain, brazil }, ev.fullInfo.Clubs.Select(c => c.Id));
        Assert.Equal(4, Side(ev.Banners.Single()));
        Assert.Equal(4, Side(ev.fullInfo.Clubs[0].Banners.Single()));
        Assert.Equal(3, Cached(cup).fullInfo.Clubs.Count);
    }

    [Fact]
    public void Banners_UseTheCachedFileOrElseTheBuiltInImageWhenThePanelIsUnreachable()
    {
        var closedCup = BuiltIn("Events/EventChampionCupDeActiveBanner");
        var blueHome = BuiltIn("Flags/Blue_Home");
        var firstClass = BuiltIn("Events/MatchFirstClassActiveBanner");
        Directory.CreateDirectory(InData("Banner/Events"));
        // A 3×3 cup.png already on disk is used as is, which gives width 3.
        File.WriteAllBytes(InData("Banner/Events/cup.png"), new Texture2D(3, 3).EncodeToPNG());
        int cup = backend.AddEvent("Champions", now - 100, 0, "{}", 0, "Coin", Banners(
            (EventImageType.EventActive, "cup.png", BannerDefaultImage.EventWorldCup),
            (EventImageType.EventDeActive, "closed.png", BannerDefaultImage.EventChampionCup)));
        // The club banner has an empty file name, so its built-in default, Blue_Home, is used.
        int home = backend.AddClub(cup, "Home", "{}", Banners((EventImageType.ClubHomeLogo, "", BannerDefaultImage.Blue)));
        int away = backend.AddClub(cup, "Away");
        backend.AddMatch(cup, home, away, now + 3600, 0, null, "{}", Banners((EventImageType.MatchActive, "azadi.png", BannerDefaultImage.MatchFirstClass)));
        GuestLogin();
        RequestHelper.Instance.PanelUrl = DeadPanel;

        var manager = new EventManager();
        manager.GetEvents(new RequestBundleClass());
        Do("run 0.2");

        var ev = manager.events.Single();
        // closed.png is neither cached nor reachable, so the built-in champion-cup sprite fills
        // in. Likewise the match uses the first-class sprite, and no file is written for either
        // failed download.
        Assert.Equal(3, Side(ev.Banners[0]));
        Assert.Same(closedCup, ev.Banners[1].sprite);
        Assert.Same(blueHome, ev.fullInfo.Clubs[0].Banners.Single().sprite);
        Assert.Same(firstClass, ev.fullInfo.Matchs[0].Banners.Single().sprite);
        Assert.False(File.Exists(InData("Banner/Events/closed.png")));
        Assert.False(File.Exists(InData("Banner/Matchs/azadi.png")));
    }

    [Fact]
    public void GetEvents_TakesAnEventAndAClubWithoutDescription()
    {
        var blueHome = BuiltIn("Flags/Blue_Home");
        // Neither the event nor its club has a description, yet both still load. The club shows
        // its built-in banner and the event is cached with that one club.
        int cup = backend.AddEvent("Plain", now - 100, now + 86400, "");
        backend.AddClub(cup, "Home", "", Banners((EventImageType.ClubHomeLogo, "", BannerDefaultImage.Blue)));
        GuestLogin();

        var manager = new EventManager();
        manager.GetEvents(new RequestBundleClass());
        Do("run 0.2");

        Assert.Same(blueHome, manager.events.Single().fullInfo.Clubs.Single().Banners.Single().sprite);
        Assert.Single(Cached(cup).fullInfo.Clubs);
    }

    [Fact]
    public void ForceGetAllEvents_RebuildsTheCacheAndDropsTheEndedEvent()
    {
        int open = backend.AddEvent("Open", now - 100, now + 86400);
        // This event ended 10 seconds ago.
        int ended = backend.AddEvent("Ended", now - 86400, now - 10);
        Directory.CreateDirectory(InData("events/event_9"));
        // A stale cache for event 9 is planted; the forced rebuild must delete it.
        File.WriteAllText(InData("events/event_9/configuration.json"), "{\"Id\":9,\"Description\":\"{}\"}");
        GuestLogin();

        var manager = new EventManager();
        manager.ForceGetAllEvents(new RequestBundleClass());
        Do("run 0.2");

        // Both events are listed with status true for the open one and false for the ended one.
        // Only the open event keeps a cache directory.
        Assert.Equal(new[] { open, ended }, manager.events.Select(e => e.Id));
        Assert.True(manager.events[0].status);
        Assert.False(manager.events[1].status);
        Assert.False(Directory.Exists(InData("events/event_9")));
        Assert.False(Directory.Exists(InData("events/event_" + ended)));
        Assert.Equal(open, Cached(open).fullInfo.Id);

        // A normal GetEvents afterwards still returns both events, in the same order.
        manager.GetEvents(new RequestBundleClass());
        Do("run 0.2");
        Assert.Equal(new[] { open, ended }, manager.events.Select(e => e.Id));
    }

    // J20

    [Fact]
    public void Predictions_SubmitCountAndScoreThroughThePredictionServer()
    {
        int cup = backend.AddEvent("World Cup", now - 100, now + 86400);
        int iran = backend.AddClub(cup, "Iran");
        int spain = backend.AddClub(cup, "Spain");
        // The opening match starts in an hour; the other match ended an hour ago.
        int opening = backend.AddMatch(cup, iran, spain, now + 3600, 0);
        int past = backend.AddMatch(cup, spain, iran, now - 7200, now - 3600);
        GuestLogin();

        Assert.Equal("synced", Call<string>(cb => Kit.PredictionAuthenticate(cb)).Data);
        // The arguments are match, home club, home score, away club, away score, then 1 and null.
        // Swapping the clubs gives 400, and predicting the finished match gives 403.
        Assert.True(Call<string>(cb => Kit.PredictedSubmit(opening, iran, 2, spain, 1, 1, null, cb)).Status);
        var swapped = Call<string>(cb => Kit.PredictedSubmit(opening, spain, 2, iran, 1, 1, null, cb));
        Assert.Equal((false, 400), (swapped.Status, swapped.Code));
        var closed = Call<string>(cb => Kit.PredictedSubmit(past, spain, 0, iran, 0, 1, null, cb));
        Assert.Equal((false, 403), (closed.Status, closed.Code));

        var matches = Call<List<PredictionMatchModel>>(cb => Kit.GetAllMatchPrediction(0, cup, cb)).Data;
        // Only the opening match is marked as predicted.
        Assert.Equal(new[] { (opening, true), (past, false) }, matches.Select(m => (m.id, m.isPredicted)));
        var most = Call<List<MostPredictionModel>>(cb => Kit.MostPredicted(opening, cb)).Data.Single();
        // The single most-predicted score is 2–1, with one occurrence. The count reports 2 matches
        // with 1 prediction in total.
        Assert.Equal((2L, 1L, 1L), (most.HomeClubScore, most.AwayClubScore, most.Occurrence));
        var count = Call<PredictionCountModel>(cb => Kit.PredictedCount(0, cup, cb)).Data;
        Assert.Equal((2L, 1L), (count.MatchCount, count.TotalPredicted));

        var open = Call<List<PredictionMineModel>>(cb => Kit.GetMinePredictions(0, cup, cb)).Data.Single();
        // Before any result is set, Point is -1.
        Assert.Equal((2, 1, -1), (open.HomeClubPredictedScore, open.AwayClubPredictedScore, open.Point));
        backend.SetMatchResult(opening, 2, 1);
        var scored = Call<List<PredictionMineModel>>(cb => Kit.GetMinePredictions(0, cup, cb)).Data.Single();
        // After a 2–1 result, the exact prediction scores 3 points.
        Assert.Equal((2, 1, 3), (scored.HomeClubResultScore, scored.AwayClubResultScore, scored.Point));
    }

    [Fact]
    public void FillJsonOffline_GivesTheSampleCountMatchesAndMostPredicted()
    {
        // The single Count sample reports 5 matches and 64 predictions. The Mine sample
        // deserializes to a PredictionMineModel.
        var count = (PredictionCountModel)FillJsonOffline.fillJson(FillJsonOffline.PredictionModelType.Count);
        Assert.Equal((5L, 64L), (count.MatchCount, count.TotalPredicted));
        Assert.IsType<PredictionMineModel>(FillJsonOffline.fillJson(FillJsonOffline.PredictionModelType.Mine));

        // The Math list sample holds 10 matches. Its first five ids are 1, 2, 0, 3 and 0, and the
        // first title and OccurrenceDate are checked as they stand.
        var matches = FillJsonOffline.fillListJson(FillJsonOffline.PredictionModelType.Math).Cast<PredictionMatchModel>().ToList();
        Assert.Equal(10, matches.Count);
        Assert.Equal(new[] { 1, 2, 0, 3, 0 }, matches.Take(5).Select(m => m.id));
        Assert.Equal("argentina Vs japan", matches[0].Title);
        Assert.Equal(1527472800, matches[0].OccurrenceDate);

        var most = FillJsonOffline.fillListJson(FillJsonOffline.PredictionModelType.Most).Cast<MostPredictionModel>();
        // The Most list sample holds three score pairs, in this order.
        Assert.Equal(new[] { (1L, 1L), (2L, 1L), (3L, 4L) }, most.Select(m => (m.HomeClubScore, m.AwayClubScore)));
        var mine = (PredictionMineModel)FillJsonOffline.fillListJson(FillJsonOffline.PredictionModelType.Mine).Single();
        Assert.Equal(("Iran Vs Spain", 2, -1), (mine.Title, mine.AwayClubPredictedScore, mine.Point));
        // The list form of Count has MatchCount 2, unlike the single Count sample's 5.
        Assert.Equal(2L, ((PredictionCountModel)FillJsonOffline.fillListJson(FillJsonOffline.PredictionModelType.Count).Single()).MatchCount);
    }
}
