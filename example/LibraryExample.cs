// The start's `lib PART VALUES` command: library calls that no game code makes, called as a caller would on the
// values given, with each result printed (callbacks' answers once the player loop has brought them).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using InApp;
using Newtonsoft.Json;
using PredictionModels;
using TordeLix;
using UnityEngine;

/// <summary>
/// Runs one part of the `lib` command, chosen by the first value, and prints every result to the
/// given writer. Asynchronous calls go through Done for callbacks that take a bool, and through Ask
/// for the four-argument generic callback. Both hand the call a callback, then step the player loop
/// through Wait until the callback has fired or the step limit is reached. Json, Items, Date and
/// Banners only format values for printing. Bad usage throws ArgumentException with the expected
/// syntax, and failed parses from int.Parse or Enum.Parse propagate to the caller.
/// </summary>
public static class LibraryExample
{
    /// <summary>
    /// a[0] names the part and the later entries are its values.
    /// </summary>
    public static void Run(List<string> a, TextWriter o)
    {
        // An empty list falls to the default case and throws the usage message.
        switch (a.Count > 0 ? a[0] : "")
        {
            case "numbers":
                {
                    Need(a, 2, "lib numbers N");
                    // Parsed with the invariant culture, so the number reads the same on every
                    // machine locale; for example "90" is printed as a formatted number, a price,
                    // a time of 90 seconds and a color.
                    int n = int.Parse(a[1], CultureInfo.InvariantCulture);
                    var color = MathHelper.IntToColor(n);
                    o.WriteLine("getHumanReadableInt: " + NumberFormatter.getHumanReadableInt(n) + ", BeautifullPrice: " + NumberFormatter.BeautifullPrice(n));
                    o.WriteLine("FormattedTime(" + n + " s): " + MathHelper.FormattedTime(n));
                    // Converting the color back shows whether IntToColor and ColorToInt give the
                    // same number again.
                    o.WriteLine("IntToColor: " + color + ", back with ColorToInt: " + MathHelper.ColorToInt(color));
                    break;
                }
            case "parameters":
                {
                    Need(a, 4, "lib parameters NAME VALUE USERID");
                    var name = (ParameterNameEnum)Enum.Parse(typeof(ParameterNameEnum), a[1]);
                    // Tries the narrowest type first: "42" becomes a long, "1.5" fails as a long
                    // and becomes a double, and "abc" stays a string, so the parameter gets a
                    // typed value wherever one can be read.
                    object value = long.TryParse(a[2], out long whole) ? whole : double.TryParse(a[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double real) ? real : (object)a[2];
                    int userId = int.Parse(a[3], CultureInfo.InvariantCulture);
                    var helper = ParameterHelper.Instance;
                    var single = new Parameter<object>(name);
                    // Prints only on success, showing the local value the parameter holds after
                    // the call.
                    if (Done(o, "UpdateParameters", cb => helper.UpdateParameters(cb, true, true, single.SetUpdateValue(value))))
                        o.WriteLine("updated " + name + " = " + Json(single.LocalValue));
                    // Sorting by p != name puts the named parameter first, because false orders
                    // before true, and the stable sort keeps the rest in enum order. Each
                    // parameter starts with the marker "local", so a value the read did not
                    // overwrite can be told apart.
                    var all = Enum.GetValues(typeof(ParameterNameEnum)).Cast<ParameterNameEnum>().OrderBy(p => p != name)
                        .Select(p => new Parameter<object>(p) { LocalValue = "local" }).ToArray();
                    // The named parameter, now all[0], goes in as the middle parameter, and every
                    // other one goes in as a plain parameter of the same request.
                    var read = new ParameterBuilder().AddMiddleParam(all[0]).AddParam(all.Skip(1).ToArray());
                    if (Done(o, "GetParameters", cb => helper.GetParameters(cb, -1, true, true, read)))
                    {
                        // Parameters whose value moved off the marker are printed as read; the
                        // rest are listed together as untouched.
                        foreach (var p in all.Where(p => !"local".Equals(p.LocalValue))) o.WriteLine("read " + p.Parameter + " = " + Json(p.LocalValue));
                        o.WriteLine("kept their local value \"local\": " + string.Join(", ", all.Where(p => "local".Equals(p.LocalValue)).Select(p => p.Parameter)));
                    }
                    var list = new ListParameter<object>(name);
                    // Replaces the list with two ListValue items made from 1 and 2 and the parsed
                    // value; the index -1 is passed as given.
                    if (Done(o, "UpdateParameters (list)", cb => helper.UpdateParameters(cb, true, true, list.SetListUpdateValue(ParameterOperationEnum.Replace, -1, 1.ListValue(value), 2.ListValue(value)))))
                        o.WriteLine("updated list " + name + ": " + Items(list));
                    var listRead = new ListParameter<object>(name);
                    // Asks for ids 1, 2 and 3, so the read also shows what comes back for an id
                    // the update above did not write.
                    listRead.SetGetListId(1, 2, 3);
                    if (Done(o, "GetParameters (list)", cb => helper.GetParameters(cb, -1, true, true, listRead)))
                        o.WriteLine("read list " + name + " items 1, 2, 3: " + Items(listRead));
                    // Starts with the marker, so a value the lookup of the other user leaves
                    // unchanged prints as "local".
                    var his = new Parameter<object>(name) { LocalValue = "local" };
                    if (Done(o, "GetParametersById", cb => helper.GetParametersById(userId, cb, null, his)))
                        o.WriteLine(name + " of user " + userId + " = " + Json(his.LocalValue));
                    break;
                }
            case "events":
                {
                    // Only the word force may follow; any other second value throws before any
                    // request is made.
                    if (a.Count > 1 && a[1] != "force") throw new ArgumentException("usage: lib events [force]");
                    var manager = new EventManager();
                    if (a.Count > 1) manager.ForceGetAllEvents(new RequestBundleClass());
                    else manager.GetEvents(new RequestBundleClass());
                    // Gives the requests started above player-loop time to answer before the event
                    // list is read.
                    Engine.Run(1f);
                    o.WriteLine(manager.events.Count + " event(s)");
                    foreach (var e in manager.events)
                    {
                        // An EndedAt of 0 prints as open end instead of a date; other times go
                        // through Date, so 86400 prints as 1970-01-02 00:00.
                        o.WriteLine("event " + e.Id + " " + e.Title + (e.status ? " running" : " ended") + ", from " + Date(e.StartedAt) + " to " + (e.EndedAt == 0 ? "open end" : Date(e.EndedAt)) + ", description " + e.Description + Banners(e.Banners));
                        // fullInfo may be null; an empty list is then used, and no club or match
                        // lines are printed.
                        foreach (var club in e.fullInfo?.Clubs ?? new List<EventClubClass>()) o.WriteLine("  club " + club.Id + " " + club.Title + ", description " + club.Description + Banners(club.Banners));
                        foreach (var match in e.fullInfo?.Matchs ?? new List<EventMatchClass>()) o.WriteLine("  match " + match.Id + " " + match.Title + ", description " + match.Description + Banners(match.Banners));
                    }
                    // Lists every file cached under the events and Banner folders of the
                    // persistent data path. A folder that does not exist is skipped, files are
                    // sorted within each folder, and each path is printed relative to the
                    // persistent data path.
                    foreach (var file in new[] { "events", "Banner" }.Select(f => Path.Combine(Application.persistentDataPath, f)).Where(Directory.Exists)
                                 .SelectMany(d => Directory.GetFiles(d, "*", SearchOption.AllDirectories).OrderBy(f => f)))
                        o.WriteLine("cache: " + Path.GetRelativePath(Application.persistentDataPath, file));
                    break;
                }
            case "predictions":
                {
                    Need(a, 2, "lib predictions EVENTID");
                    int eventId = int.Parse(a[1], CultureInfo.InvariantCulture);
                    var kit = VelroraKit.Instance;
                    // Authentication runs first, and its answer is only printed; the later calls
                    // go ahead even if it failed.
                    Ask<string>(o, "PredictionAuthenticate", cb => kit.PredictionAuthenticate(cb));
                    // Ask returns null when no answer came or the data was null, and
                    // FirstOrDefault gives null for an empty list, so all three cases skip the
                    // submit and most-predicted calls.
                    var first = Ask<List<PredictionMatchModel>>(o, "GetAllMatchPrediction", cb => kit.GetAllMatchPrediction(0, eventId, cb))?.FirstOrDefault();
                    if (first != null)
                    {
                        // Submits a 2 to 1 score for the home club against the away club of the
                        // first match.
                        Ask<string>(o, "PredictedSubmit " + first.HomeClubName + " 2 - 1 " + first.AwayClubName, cb => kit.PredictedSubmit(first.id, first.HomeClubId, 2, first.AwayClubId, 1, 1, null, cb));
                        Ask<List<MostPredictionModel>>(o, "MostPredicted", cb => kit.MostPredicted(first.id, cb));
                    }
                    Ask<PredictionCountModel>(o, "PredictedCount", cb => kit.PredictedCount(0, eventId, cb));
                    Ask<List<PredictionMineModel>>(o, "GetMinePredictions", cb => kit.GetMinePredictions(0, eventId, cb));
                    // For every value of the model type enum, prints the offline single object and
                    // then each item of the offline list.
                    foreach (FillJsonOffline.PredictionModelType type in Enum.GetValues(typeof(FillJsonOffline.PredictionModelType)))
                    {
                        o.WriteLine("FillJsonOffline " + type + ": " + Json(FillJsonOffline.fillJson(type)));
                        foreach (var item in FillJsonOffline.fillListJson(type)) o.WriteLine("  list item: " + Json(item));
                    }
                    break;
                }
            case "economy":
                {
                    Need(a, 3, "lib economy LEVEL PRICES");
                    // Prices are comma separated and trimmed, so "100, 200,300" gives [100, 200,
                    // 300] and a MaxLevel of 3; an empty entry makes int.Parse throw.
                    var prices = a[2].Split(',').Select(p => int.Parse(p.Trim(), CultureInfo.InvariantCulture)).ToArray();
                    var attribute = new IntAttribute { Name = "Engine", MaxLevel = prices.Length, CurrentLevel = int.Parse(a[1], CultureInfo.InvariantCulture) };
                    // The economy entry is given the attribute it belongs to, and its price list
                    // is the parsed prices.
                    attribute.economy = new[] { new AtrribiuteEconomy<int>(attribute) { PriceList = prices } };
                    o.WriteLine("level " + attribute.CurrentLevel + ", prices " + string.Join(",", prices) + ": NextLevelPrice " + attribute.economy[0].NextLevelPrice);
                    break;
                }
            // An unknown part name, or no part at all, ends here.
            default: throw new ArgumentException("usage: lib numbers|parameters|events|predictions|economy VALUES");
        }
    }

    /// <summary>
    /// The count includes the part name, so "lib numbers" has one entry against the two needed and
    /// throws the usage message.
    /// </summary>
    static void Need(List<string> a, int n, string usage) { if (a.Count < n) throw new ArgumentException("usage: " + usage); }

    /// <summary>Runs the player loop until done (at most 10 simulated seconds).</summary>
    static void Wait(Func<bool> done) { for (int i = 0; i < 500 && !done(); i++) Engine.Step(); }

    /// <summary>
    /// Gives call a callback that stores its status, then waits on it. The status stays null when
    /// no answer came within Wait's limit and is false on failure; only true makes the method
    /// return true.
    /// </summary>
    static bool Done(TextWriter o, string name, Action<Action<bool>> call)
    {
        bool? status = null;
        call(s => status = s);
        Wait(() => status.HasValue);
        if (status != true) o.WriteLine("error: " + name + (status == null ? ": no answer" : " failed"));
        return status == true;
    }

    /// <summary>
    /// Passes a callback that marks the answer, keeps its data and prints either the data as JSON
    /// or the error code and message. The data is returned even when the status is failed, and
    /// default(T) is returned when no answer came.
    /// </summary>
    static T Ask<T>(TextWriter o, string name, Action<VelroraKit.VelroraGenericCallback<T>> call)
    {
        bool came = false;
        T got = default;
        call((status, data, message, code) => { came = true; got = data; o.WriteLine(status ? name + ": " + Json(data) : "error: " + name + ": " + code + " " + message); });
        Wait(() => came);
        if (!came) o.WriteLine("error: " + name + ": no answer");
        return got;
    }

    static string Json(object v) { return JsonConvert.SerializeObject(v); }

    /// <summary>
    /// Each item prints as id=JSON value, joined with commas, for example 1=42, 2=42.
    /// </summary>
    static string Items(ListParameter<object> list) { return string.Join(", ", list.LocalValue.Select(i => i.Id + "=" + Json(i.Value))); }

    /// <summary>
    /// Reads Unix seconds and prints them as UTC to the minute, so the result does not depend on
    /// the machine's time zone or culture.
    /// </summary>
    static string Date(long unix) { return DateTimeOffset.FromUnixTimeSeconds(unix).UtcDateTime.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture); }

    static string Banners(List<EncodedBanner> banners)
    {
        // Returns an empty string for an empty list. Each banner adds its type, file name, default
        // image and either its sprite's texture size or "no image" when the sprite is null.
        return string.Concat(banners.Select(b => ", banner " + b.type + " " + b.fileName + " (default " + b.defaultImage + "): " +
            (b.sprite == null ? "no image" : b.sprite.texture.width + "x" + b.sprite.texture.height)));
    }
}
