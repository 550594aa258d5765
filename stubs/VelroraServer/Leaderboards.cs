// Stand-in for the Velrora backend server: leaderboards, posted points and rankings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace VelroraServerStandIn
{
    public partial class VelroraBackend
    {
        private class Board
        {
            public int Id;
            public string Title, Description, ParameterKey;
            public int GameKey, EventId;
            public bool Accumulate;
            public readonly Dictionary<int, Entry> Points = new Dictionary<int, Entry>();
            public readonly HashSet<string> Traces = new HashSet<string>();
        }

        private class Entry
        {
            public int UserId;
            public long Point;
            public long Seq;
        }

        private readonly List<Board> boards = new List<Board>();
        private long pointSeq;

        /// <summary>
        /// Seeding: a leaderboard of game gameKey fed by scores posted with ParameterKey parameterKey.
        /// accumulate false keeps each user's best point, true adds the points up. eventId ties the
        /// board to an event (its club ranking and the event's Parameters list).
        /// </summary>
        public int AddLeaderboard(string title, string parameterKey, int gameKey, string description = "", bool accumulate = false, int eventId = 0)
        {
            lock (gate)
            {
                var b = new Board
                {
                    Id = boards.Count + 1, Title = title, Description = description, ParameterKey = parameterKey,
                    GameKey = gameKey, Accumulate = accumulate, EventId = eventId
                };
                boards.Add(b);
                return b.Id;
            }
        }

        private void LeaderboardRoutes()
        {
            On("GET", Family.Core, "LeaderBoard/GetLeaderBoardsByGamekey", c =>
            {
                int gameKey = c.Int("gamekey");
                return Page(c, boards.Where(b => b.GameKey == gameKey),
                    b => new { Id = b.Id, Description = b.Description, Title = b.Title });
            });
            On("POST", Family.Core, "LeaderBoard/postpoint", PostPoint);
            On("GET", Family.Core, "LeaderBoard/getCompetiterrank", c =>
            {
                var b = NeedBoard(c.Int("leaderBoardId"));
                var u = NeedUser(c.Int("CompetitorUserId"));
                var ranked = Ranked(b);
                int i = ranked.FindIndex(e => e.UserId == u.Id);
                if (i < 0)
                    throw Fail(404, "user " + u.Id + " has no point on this leaderboard");
                return Ok(UserRow(ranked[i], i + 1));
            });
            On("GET", Family.Core, "leaderBoard/user/getallpoints", c =>
            {
                var me = Me(c);
                var b = NeedBoard(c.Int("leaderBoardId"));
                var ranked = Ranked(b);
                var reply = Page(c, ranked.Select((e, i) => UserRow(e, i + 1)), row => row);
                int mine = ranked.FindIndex(e => e.UserId == me.Id);
                reply.Data = new
                {
                    MyRank = mine + 1,
                    MyPoint = mine < 0 ? 0 : ranked[mine].Point,
                    LeaderBoard = reply.Data
                };
                return reply;
            });
            On("GET", Family.Core, "leaderBoard/club/getallpoints", ClubPoints);
            On("GET", Family.Core, "leaderBoard/user/getallpointsonmultipledatabase", MergedPoints);
        }

        private Board NeedBoard(int id)
        {
            var b = boards.FirstOrDefault(x => x.Id == id);
            if (b == null)
                throw Fail(404, "unknown leaderboard " + id);
            return b;
        }

        /// <summary>Best point first; on a tie whoever reached it first.</summary>
        private static List<Entry> Ranked(Board b)
        {
            return b.Points.Values.OrderByDescending(e => e.Point).ThenBy(e => e.Seq).ToList();
        }

        private object UserRow(Entry e, int rank)
        {
            var u = users[e.UserId - 1];
            return new { RN = rank, UserId = u.Id.ToString(CultureInfo.InvariantCulture), Point = e.Point, Nickname = u.Nickname };
        }

        /// <summary>
        /// Adds the point to every board with that ParameterKey. A TraceId already posted by the
        /// same user to a board is not counted again (the client retries).
        /// </summary>
        private Reply PostPoint(Call c)
        {
            var u = Me(c);
            long point;
            if (!TryLong(c.Token("Point"), out point))
                throw Fail(400, "Point must be a whole number");
            if (point < 0 || point > int.MaxValue)
                throw Fail(400, "Point is out of range");
            string key = c.Need("ParameterKey");
            var targets = boards.Where(b => string.Equals(b.ParameterKey, key, StringComparison.OrdinalIgnoreCase)).ToList();
            if (targets.Count == 0)
                throw Fail(404, "no leaderboard takes ParameterKey " + key);
            string trace = c.Has("TraceId") ? u.Id + ":" + c.Str("TraceId") : null;
            foreach (var b in targets)
            {
                if (trace != null && !b.Traces.Add(trace))
                    continue;
                Entry e;
                if (!b.Points.TryGetValue(u.Id, out e))
                    b.Points[u.Id] = new Entry { UserId = u.Id, Point = point, Seq = ++pointSeq };
                else if (b.Accumulate)
                {
                    e.Point = Math.Min(int.MaxValue, e.Point + point);
                    e.Seq = ++pointSeq;
                }
                else if (point > e.Point)
                {
                    e.Point = point;
                    e.Seq = ++pointSeq;
                }
            }
            var first = Ranked(targets[0]);
            int mine = first.FindIndex(x => x.UserId == u.Id);
            return Ok(new { MyRank = mine + 1, MyPoint = first[mine].Point }, "point posted");
        }

        /// <summary>Each club of the board's event scores the points of the users who joined it.</summary>
        private Reply ClubPoints(Call c)
        {
            var me = Me(c);
            var b = NeedBoard(c.Int("leaderBoardId"));
            var rows = clubs.Where(cl => b.EventId != 0 && cl.EventId == b.EventId)
                .Select(cl => new
                {
                    Club = cl,
                    Point = b.Points.Values.Where(e => ClubOf(e.UserId, cl.EventId) == cl.Id).Sum(e => e.Point)
                })
                .OrderByDescending(r => r.Point).ThenBy(r => r.Club.Id).ToList();
            var reply = Page(c, rows.Select((r, i) => new
            {
                RN = i + 1, ClubId = r.Club.Id, Point = r.Point, Title = r.Club.Title, ThumbImage = r.Club.BannerImage
            }), row => (object)row);
            int myClub = b.EventId == 0 ? 0 : ClubOf(me.Id, b.EventId);
            int mine = rows.FindIndex(r => r.Club.Id == myClub);
            reply.Data = new { MyRank = mine + 1, MyPoint = mine < 0 ? 0 : rows[mine].Point, LeaderBoard = reply.Data };
            return reply;
        }

        /// <summary>Rows of up to four boards in one ranking; each row names its board and project.</summary>
        private Reply MergedPoints(Call c)
        {
            var me = Me(c);
            var sources = new[] { "jaamBartar", "leagueBartar", "soccerChampion", "LeagueBartarMTN" }
                .Select(p => new { Project = p, Board = boards.FirstOrDefault(b => b.Id == c.Int(p + "LeaderBoardId", 0)) })
                .Where(s => s.Board != null).ToList();
            if (sources.Count == 0)
                throw Fail(404, "none of the leaderboards is known");
            var rows = sources.SelectMany(s => s.Board.Points.Values.Select(e => new { s.Project, s.Board, Entry = e }))
                .OrderByDescending(r => r.Entry.Point).ThenBy(r => r.Entry.Seq).ToList();
            var reply = Page(c, rows.Select((r, i) => new
            {
                Rank = i + 1,
                UserId = r.Entry.UserId.ToString(CultureInfo.InvariantCulture),
                Point = r.Entry.Point,
                Nickname = users[r.Entry.UserId - 1].Nickname,
                LeaderBoardId = r.Board.Id,
                Project = r.Project
            }), row => (object)row);
            int mine = rows.FindIndex(r => r.Entry.UserId == me.Id);
            reply.Data = new { MyRank = mine + 1, MyPoint = mine < 0 ? 0 : rows[mine].Entry.Point, LeaderBoardPoints = reply.Data };
            return reply;
        }
    }
}
