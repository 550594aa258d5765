// Stand-in for the Velrora backend server: events with clubs and matches, banner files, and predictions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace VelroraServerStandIn
{
    public partial class VelroraBackend
    {
        private class Event
        {
            public int Id, Version;
            public string Title, Description, CashUnit, BannerImage;
            public long StartedAt, EndedAt, CreatedAt, JoinCash;

            public bool Ended { get { return EndedAt > 0 && EndedAt <= Now(); } }
        }

        private class Club
        {
            public int Id, EventId;
            public string Title, Description, BannerImage;
        }

        private class Match
        {
            public int Id, EventId, HomeClubId, AwayClubId;
            public string Title, Description, BannerImage;
            public long OccurrenceDate, PredictionDeadline;
            public int? HomeScore, AwayScore;
        }

        private class Prediction
        {
            public int Id, UserId, MatchId, Home, Away;
            public JToken Sets, ClubMemberId;
        }

        private readonly List<Event> events = new List<Event>();
        private readonly List<Club> clubs = new List<Club>();
        private readonly List<Match> matches = new List<Match>();
        private readonly List<Prediction> predictions = new List<Prediction>();
        private readonly Dictionary<string, int> memberships = new Dictionary<string, int>(); // "user:event" -> club
        private readonly Dictionary<string, int> takeParts = new Dictionary<string, int>();   // "user:match" -> count
        private readonly Dictionary<string, int> eventSeen = new Dictionary<string, int>();   // "token:event" -> version
        private readonly HashSet<int> predictionSynced = new HashSet<int>();

        #region Seeding

        /// <summary>
        /// Seeding: an event (unix seconds; endedAt 0 = open-ended). The client parses Description
        /// as JSON, so it defaults to "{}". Joining a club costs joinCash of source cashUnit.
        /// </summary>
        public int AddEvent(string title, long startedAt, long endedAt, string description = "{}", long joinCash = 0, string cashUnit = "Coin", string bannerImage = null)
        {
            lock (gate)
            {
                var e = new Event
                {
                    Id = events.Count + 1, Title = title, StartedAt = startedAt, EndedAt = endedAt, Description = description,
                    JoinCash = joinCash, CashUnit = cashUnit, BannerImage = bannerImage, CreatedAt = Now(), Version = 1
                };
                events.Add(e);
                return e.Id;
            }
        }

        public int AddClub(int eventId, string title, string description = "{}", string bannerImage = null)
        {
            lock (gate)
            {
                NeedEvent(eventId).Version++;
                var cl = new Club { Id = clubs.Count + 1, EventId = eventId, Title = title, Description = description, BannerImage = bannerImage };
                clubs.Add(cl);
                return cl.Id;
            }
        }

        /// <summary>Seeding: a match between two clubs of the event; predictions close at predictionDeadline (0 = never).</summary>
        public int AddMatch(int eventId, int homeClubId, int awayClubId, long occurrenceDate, long predictionDeadline, string title = null, string description = "{}", string bannerImage = null)
        {
            lock (gate)
            {
                var e = NeedEvent(eventId);
                var home = NeedClub(homeClubId);
                var away = NeedClub(awayClubId);
                if (home.EventId != eventId || away.EventId != eventId || home == away)
                    throw new ArgumentException("a match needs two different clubs of its event");
                e.Version++;
                var m = new Match
                {
                    Id = matches.Count + 1, EventId = eventId, HomeClubId = homeClubId, AwayClubId = awayClubId,
                    OccurrenceDate = occurrenceDate, PredictionDeadline = predictionDeadline,
                    Title = title ?? home.Title + " Vs " + away.Title, Description = description, BannerImage = bannerImage
                };
                matches.Add(m);
                return m.Id;
            }
        }

        /// <summary>Seeding: the final score, which closes predictions and scores them (3 exact, 1 right outcome).</summary>
        public void SetMatchResult(int matchId, int homeScore, int awayScore)
        {
            lock (gate)
            {
                var m = NeedMatch(matchId);
                m.HomeScore = homeScore;
                m.AwayScore = awayScore;
                NeedEvent(m.EventId).Version++;
            }
        }

        #endregion

        private Event FindEvent(int id)
        {
            return events.FirstOrDefault(e => e.Id == id);
        }

        private Event NeedEvent(int id)
        {
            var e = FindEvent(id);
            if (e == null)
                throw Fail(404, "unknown event " + id);
            return e;
        }

        private Club NeedClub(int id)
        {
            var cl = clubs.FirstOrDefault(x => x.Id == id);
            if (cl == null)
                throw Fail(404, "unknown club " + id);
            return cl;
        }

        private Match NeedMatch(int id)
        {
            var m = matches.FirstOrDefault(x => x.Id == id);
            if (m == null)
                throw Fail(404, "unknown match " + id);
            return m;
        }

        private int ClubOf(int userId, int eventId)
        {
            int id;
            return memberships.TryGetValue(userId + ":" + eventId, out id) ? id : 0;
        }

        /// <summary>The club, when the user may join it now: its event has not ended and the user has no club there.</summary>
        private Club CheckJoin(User u, int clubId)
        {
            var cl = NeedClub(clubId);
            if (NeedEvent(cl.EventId).Ended)
                throw Fail(403, "the event has ended");
            if (ClubOf(u.Id, cl.EventId) != 0)
                throw Fail(409, "already joined club " + ClubOf(u.Id, cl.EventId) + " in this event");
            return cl;
        }

        private void EventRoutes()
        {
            On("GET", Family.Core, "event/get", c =>
            {
                var u = Me(c);
                return Page(c, events, e => EventSummary(e, u));
            });
            On("GET", Family.Core, "event/get/{id}", EventFullInfo);
            On("POST", Family.Core, "event/join", c =>
            {
                var u = Me(c);
                var cl = CheckJoin(u, c.Int("MyClubId"));
                var e = NeedEvent(cl.EventId);
                long balance = SourceOf(u, e.CashUnit);
                if (balance < e.JoinCash)
                    throw Fail(402, "not enough " + e.CashUnit, new { Cash = balance, NeededCash = e.JoinCash });
                if (e.JoinCash > 0)
                    u.Sources[e.CashUnit] = balance - e.JoinCash;
                memberships[u.Id + ":" + e.Id] = cl.Id;
                return Ok(new { Cash = SourceOf(u, e.CashUnit), NeededCash = e.JoinCash }, "joined club " + cl.Id);
            });
            On("POST", Family.Core, "match/takepart", c =>
            {
                var u = Me(c);
                var m = NeedMatch(c.Int("id"));
                if (NeedEvent(m.EventId).Ended || m.HomeScore != null)
                    throw Fail(403, "the match is over");
                int club = ClubOf(u.Id, m.EventId);
                if (club == 0)
                    throw Fail(403, "join a club of this event first");
                if (club != m.HomeClubId && club != m.AwayClubId)
                    throw Fail(403, "your club does not play this match");
                string key = u.Id + ":" + m.Id;
                int count;
                takeParts.TryGetValue(key, out count);
                takeParts[key] = ++count;
                return Ok(count.ToString(CultureInfo.InvariantCulture), "taken part");
            });

            On("POST", Family.Prediction, "user/sync", c =>
            {
                predictionSynced.Add(Me(c).Id);
                return Ok("synced", "synced");
            });
            On("POST", Family.Prediction, "match/predict", Predict);
            On("GET", Family.Prediction, "prediction/get", MyPredictions);
            On("GET", Family.Prediction, "match/get", c =>
            {
                var u = Me(c);
                var e = NeedEvent(c.Int("eventid"));
                var list = Sorted(c, matches.Where(m => m.EventId == e.Id), "predictiondeadline");
                return Page(c, list, m => new
                {
                    id = m.Id, eventId = m.EventId, title = m.Title, eventTitle = e.Title,
                    homeClubId = m.HomeClubId, homeClubName = NeedClub(m.HomeClubId).Title,
                    awayClubId = m.AwayClubId, awayClubName = NeedClub(m.AwayClubId).Title,
                    description = m.Description, image = m.BannerImage, thumbnail = m.BannerImage,
                    occurrenceDate = m.OccurrenceDate, predictionDeadline = m.PredictionDeadline,
                    isPredicted = predictions.Any(p => p.UserId == u.Id && p.MatchId == m.Id)
                });
            });
            On("GET", Family.Prediction, "prediction/mostpredicted", c =>
            {
                Me(c);
                var m = NeedMatch(c.Int("matchid"));
                var home = NeedClub(m.HomeClubId);
                var away = NeedClub(m.AwayClubId);
                return Ok(predictions.Where(p => p.MatchId == m.Id)
                    .GroupBy(p => new { p.Home, p.Away })
                    .OrderByDescending(g => g.Count()).ThenByDescending(g => g.Key.Home).ThenByDescending(g => g.Key.Away)
                    .Select(g => new
                    {
                        homeClubId = home.Id, homeClubName = home.Title, homeClubScore = g.Key.Home,
                        awayClubId = away.Id, awayClubName = away.Title, awayClubScore = g.Key.Away,
                        occurrence = g.Count()
                    }).ToList());
            });
            On("GET", Family.Prediction, "prediction/predictedcount", c =>
            {
                Me(c);
                var e = NeedEvent(c.Int("eventid"));
                var ids = new HashSet<int>(matches.Where(m => m.EventId == e.Id).Select(m => m.Id));
                return Ok(new { matchCount = ids.Count, totalPredicted = predictions.Count(p => ids.Contains(p.MatchId)) });
            });
        }

        #region Events

        private object EventSummary(Event e, User u)
        {
            return new
            {
                Id = e.Id, Title = e.Title, Description = e.Description, StartedAt = e.StartedAt, EndedAt = e.EndedAt,
                CreatedAt = e.CreatedAt, BannerImage = e.BannerImage, MyClubId = ClubOf(u.Id, e.Id)
            };
        }

        /// <summary>
        /// 203 once the event has ended (the client drops its copy); 205 when clubs, matches or
        /// results changed since this session last fetched it; 200 otherwise.
        /// </summary>
        private Reply EventFullInfo(Call c)
        {
            var u = Me(c);
            int id;
            if (!int.TryParse(c.Path("id"), out id))
                throw Fail(404, "unknown event " + c.Path("id"));
            var e = NeedEvent(id);
            var data = JObject.FromObject(EventSummary(e, u), Json);
            data["Clubs"] = JArray.FromObject(clubs.Where(cl => cl.EventId == e.Id).Select(cl => new
            {
                Id = cl.Id, Title = cl.Title, Description = cl.Description, BannerImage = cl.BannerImage
            }), Json);
            data["Matchs"] = JArray.FromObject(matches.Where(m => m.EventId == e.Id).Select(m => new
            {
                Id = m.Id, Title = m.Title, Description = m.Description, BannerImage = m.BannerImage,
                HomeClubId = m.HomeClubId, HomeClubName = NeedClub(m.HomeClubId).Title,
                AwayClubId = m.AwayClubId, AwayClubName = NeedClub(m.AwayClubId).Title,
                OccurrenceDate = m.OccurrenceDate, PredictionDeadline = m.PredictionDeadline,
                HomeClubScore = m.HomeScore, AwayClubScore = m.AwayScore
            }), Json);
            data["Parameters"] = JArray.FromObject(boards.Where(b => b.EventId == e.Id).GroupBy(b => b.ParameterKey).Select(g => new
            {
                Title = g.Key, Key = g.Key,
                LeaderBoards = g.Select(b => new { Title = b.Title, Description = b.Description, Id = b.Id })
            }), Json);
            data["SharedParameters"] = new JArray();
            if (e.Ended)
                return Ok(data, "the event has ended", 203);
            string seenKey = CallerToken(c) + ":" + e.Id;
            int seen;
            bool changed = eventSeen.TryGetValue(seenKey, out seen) && seen < e.Version;
            eventSeen[seenKey] = e.Version;
            return changed ? Ok(data, "the event has changed since your last fetch", 205) : Ok(data);
        }

        /// <summary>
        /// A banner file named in the BannerImage list of a seeded event, club or match answers a blank
        /// 4x4 PNG, Base64 in the envelope.
        /// </summary>
        private void ServeBanner(HttpListenerContext ctx, string file)
        {
            bool known;
            string quoted = "\"" + file + "\"";
            lock (gate)
                known = file.Length > 0 && (events.Any(e => e.BannerImage != null && e.BannerImage.Contains(quoted)) ||
                                            clubs.Any(cl => cl.BannerImage != null && cl.BannerImage.Contains(quoted)) ||
                                            matches.Any(m => m.BannerImage != null && m.BannerImage.Contains(quoted)));
            // In this stub every known banner name gets the same PlaceholderPng bytes, whatever
            // the file, and any other name gets 404.
            WriteEnvelope(ctx, known ? Ok(Convert.ToBase64String(PlaceholderPng())) : new Reply { Status = 404, Message = "no banner named " + file });
        }

        #endregion

        #region Predictions

        private IEnumerable<Match> Sorted(Call c, IEnumerable<Match> list, string fallback)
        {
            string by = (c.Str("orderby") ?? fallback).ToLowerInvariant();
            Func<Match, long> key = by == "id" ? m => m.Id
                : by == "occurrencedate" ? m => m.OccurrenceDate
                : (Func<Match, long>)(m => m.PredictionDeadline);
            bool desc = (c.Str("order") ?? "asc").ToLowerInvariant().StartsWith("d");
            return desc ? list.OrderByDescending(key).ThenByDescending(m => m.Id) : list.OrderBy(key).ThenBy(m => m.Id);
        }

        /// <summary>One prediction per user and match, replaceable until the deadline or the result.</summary>
        private Reply Predict(Call c)
        {
            var u = Me(c);
            var m = NeedMatch(c.Int("MatchId"));
            if (c.Int("HomeClubId") != m.HomeClubId || c.Int("AwayClubId") != m.AwayClubId)
                throw Fail(400, "the clubs do not match match " + m.Id);
            int home = c.Int("HomeClubScore"), away = c.Int("AwayClubScore");
            if (home < 0 || away < 0)
                throw Fail(400, "scores cannot be negative");
            if (m.HomeScore != null || (m.PredictionDeadline > 0 && Now() > m.PredictionDeadline))
                throw Fail(403, "predictions for this match are closed");
            var p = predictions.FirstOrDefault(x => x.UserId == u.Id && x.MatchId == m.Id);
            if (p == null)
                predictions.Add(p = new Prediction { Id = predictions.Count + 1, UserId = u.Id, MatchId = m.Id });
            p.Home = home;
            p.Away = away;
            p.Sets = c.Token("Sets");
            p.ClubMemberId = c.Token("ClubMemberId");
            return Ok("prediction saved", "prediction saved");
        }

        private static int? Points(Match m, Prediction p)
        {
            if (m.HomeScore == null)
                return null;
            if (m.HomeScore == p.Home && m.AwayScore == p.Away)
                return 3;
            return Math.Sign(m.HomeScore.Value - m.AwayScore.Value) == Math.Sign(p.Home - p.Away) ? 1 : 0;
        }

        private Reply MyPredictions(Call c)
        {
            var u = Me(c);
            var e = NeedEvent(c.Int("eventid"));
            var rows = predictions.Where(p => p.UserId == u.Id)
                .Select(p => new PredictionRow { P = p, M = NeedMatch(p.MatchId) })
                .Where(r => r.M.EventId == e.Id);
            string by = (c.Str("orderby") ?? "id").ToLowerInvariant();
            bool desc = (c.Str("order") ?? "asc").ToLowerInvariant().StartsWith("d");
            Func<PredictionRow, long> key = by == "occurrencedate" ? r => r.M.OccurrenceDate : (Func<PredictionRow, long>)(r => r.P.Id);
            var ordered = desc ? rows.OrderByDescending(key) : rows.OrderBy(key);
            return Page(c, ordered, r =>
            {
                long series;
                return new
                {
                    title = r.M.Title, occurrenceDate = r.M.OccurrenceDate,
                    homeClubId = r.M.HomeClubId, homeClubName = NeedClub(r.M.HomeClubId).Title,
                    homeClubPredictedScore = r.P.Home, homeClubResultScore = r.M.HomeScore,
                    awayClubId = r.M.AwayClubId, awayClubName = NeedClub(r.M.AwayClubId).Title,
                    awayClubPredictedScore = r.P.Away, awayClubResultScore = r.M.AwayScore,
                    series = TryLong(r.P.Sets, out series) ? series : 1,
                    point = Points(r.M, r.P)
                };
            });
        }

        private class PredictionRow
        {
            public Prediction P;
            public Match M;
        }

        #endregion
    }
}
