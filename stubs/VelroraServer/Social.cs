// Stand-in for the Velrora backend server: friends, push notifications and the invite campaign.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace VelroraServerStandIn
{
    public partial class VelroraBackend
    {
        // Friend states as the client names them: 1 friends, 3 request pending, 4 blocked
        // (2, "rejected or unfriended", is simply no relation).
        private class Relation
        {
            public int From;
            public int State;
            public long Seq;
        }

        private class Notification
        {
            public int Id, From, To, State;
            public string Title, Body;
            public JToken Data;
        }

        private readonly Dictionary<string, Relation> relations = new Dictionary<string, Relation>();
        private readonly List<Notification> notifications = new List<Notification>();
        private long relationSeq;

        private static string PairKey(int a, int b)
        {
            return Math.Min(a, b) + ":" + Math.Max(a, b);
        }

        private Relation RelationOf(int a, int b)
        {
            Relation r;
            return relations.TryGetValue(PairKey(a, b), out r) ? r : null;
        }

        private void SetRelation(int from, int to, int state)
        {
            relations[PairKey(from, to)] = new Relation { From = from, State = state, Seq = ++relationSeq };
        }

        private void SocialRoutes()
        {
            On("GET", Family.Core, "friend/getall", FriendList);
            On("POST", Family.Core, "friend/request", FriendRequest);
            On("POST", Family.Core, "friend/ChangeState", FriendChangeState);

            On("POST", Family.Core, "pushnotification/Send", SendPush);
            On("POST", Family.Core, "pushnotification/UpdateUserFcmId", c =>
            {
                Me(c).FcmId = c.Need("FcmId");
                return Ok("push token saved", "push token saved");
            });
            On("POST", Family.Core, "pushnotification/ChangeState", c =>
            {
                var u = Me(c);
                int id = c.Int("NotificationId"), state = c.Int("State");
                if (state != 1 && state != 2)
                    throw Fail(400, "State must be 1 (delivered) or 2 (seen)");
                var n = notifications.FirstOrDefault(x => x.Id == id && x.To == u.Id);
                if (n == null)
                    throw Fail(404, "unknown notification " + id);
                n.State = Math.Max(n.State, state);
                return Ok("state changed", "state changed");
            });

            // A user's invite code is the user's Id (its Username is taken too).
            On("POST", Family.Core, "campaign/setmyinvitecode", c =>
            {
                var u = Me(c);
                string code = c.Need("inviteCode");
                int id;
                var inviter = int.TryParse(code, out id) ? FindUser(id)
                    : users.FirstOrDefault(x => string.Equals(x.Username, code, StringComparison.OrdinalIgnoreCase));
                if (inviter == null)
                    throw Fail(404, "unknown invite code " + code);
                if (inviter == u)
                    throw Fail(400, "you cannot invite yourself");
                if (u.InvitedBy != 0)
                    throw Fail(409, "an invite code is already set");
                u.InvitedBy = inviter.Id;
                return Ok("invite code saved", "invite code saved");
            });
            On("POST", Family.Core, "campaign/getinvitedusercount", c =>
            {
                var u = Me(c);
                return Ok(users.Count(x => x.InvitedBy == u.Id).ToString());
            });
        }

        #region Friends

        private object FriendRow(User me, User other)
        {
            var r = RelationOf(me.Id, other.Id);
            return new
            {
                Id = other.Id, Nickname = other.Nickname, Username = other.Username,
                YouRequested = r != null && r.From == me.Id, FreindState = r == null ? 0 : r.State
            };
        }

        /// <summary>search: users whose username or nickname contains it; otherwise by state (1, 3 with YouRequested, 4).</summary>
        private Reply FriendList(Call c)
        {
            var me = Me(c);
            if (c.Has("search"))
            {
                string q = c.Need("search");
                var found = users.Where(x => x != me && x.Verified &&
                        (Contains(x.Username, q) || Contains(x.Nickname, q)) &&
                        !(RelationOf(me.Id, x.Id) is Relation r && r.State == 4 && r.From == x.Id))
                    .OrderBy(x => x.Id);
                return Page(c, found, x => FriendRow(me, x));
            }
            int state = c.Int("state");
            if (state != 1 && state != 3 && state != 4)
                throw Fail(400, "state must be 1, 3 or 4");
            bool? youRequested = c.Bool("YouRequested");
            var list = relations
                .Select(kv => new { Rel = kv.Value, Ids = kv.Key.Split(':').Select(int.Parse).ToArray() })
                .Where(x => x.Ids.Contains(me.Id) && x.Rel.State == state)
                .Where(x => state == 1 || (state == 4 ? x.Rel.From == me.Id
                    : youRequested == null || (x.Rel.From == me.Id) == youRequested.Value))
                .OrderBy(x => x.Rel.Seq)
                .Select(x => users[(x.Ids[0] == me.Id ? x.Ids[1] : x.Ids[0]) - 1]);
            return Page(c, list, x => FriendRow(me, x));
        }

        private static bool Contains(string s, string q)
        {
            return s != null && s.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private Reply FriendRequest(Call c)
        {
            var me = Me(c);
            string name = c.Need("Username");
            var other = users.FirstOrDefault(x => x.Verified && string.Equals(x.Username, name, StringComparison.OrdinalIgnoreCase));
            if (other == null)
                throw Fail(404, "unknown user " + name);
            if (other == me)
                throw Fail(400, "you cannot befriend yourself");
            var r = RelationOf(me.Id, other.Id);
            if (r != null && r.State == 4)
                throw Fail(403, "blocked");
            if (r != null && r.State == 1)
                throw Fail(409, "already friends");
            if (r != null && r.State == 3 && r.From == me.Id)
                throw Fail(409, "request already sent");
            if (r != null && r.State == 3)
            {
                SetRelation(other.Id, me.Id, 1);
                return Ok("you are now friends", "you are now friends");
            }
            SetRelation(me.Id, other.Id, 3);
            return Ok("friend request sent", "friend request sent");
        }

        /// <summary>State 1 accepts a received request, 2 ends any relation (reject, cancel, unfriend, unblock), 4 blocks.</summary>
        private Reply FriendChangeState(Call c)
        {
            var me = Me(c);
            var other = NeedUser(c.Int("SubUserId"));
            if (other == me)
                throw Fail(400, "that is you");
            int state = c.Int("State");
            var r = RelationOf(me.Id, other.Id);
            bool blockedByOther = r != null && r.State == 4 && r.From == other.Id;
            switch (state)
            {
                case 1:
                    if (r != null && r.State == 1)
                        throw Fail(409, "already friends");
                    if (r == null || r.State != 3 || r.From != other.Id)
                        throw Fail(404, "no friend request from this user");
                    SetRelation(other.Id, me.Id, 1);
                    return Ok("friend request accepted", "friend request accepted");
                case 2:
                    if (r == null || blockedByOther)
                        throw Fail(404, "no relation with this user");
                    relations.Remove(PairKey(me.Id, other.Id));
                    return Ok("relation removed", "relation removed");
                case 4:
                    if (blockedByOther)
                        throw Fail(403, "this user has blocked you");
                    if (r != null && r.State == 4)
                        throw Fail(409, "already blocked");
                    SetRelation(me.Id, other.Id, 4);
                    return Ok("user blocked", "user blocked");
                default:
                    throw Fail(400, "State must be 1, 2 or 4");
            }
        }

        #endregion

        private Reply SendPush(Call c)
        {
            var me = Me(c);
            var to = NeedUser(c.Int("ReciverUserId"));
            var fcm = c.Token("FcmModel") as JObject;
            if (fcm == null)
                throw Fail(400, "FcmModel is required");
            var note = fcm.GetValue("notification", StringComparison.OrdinalIgnoreCase) as JObject;
            var n = new Notification
            {
                Id = notifications.Count + 1, From = me.Id, To = to.Id,
                Title = note == null ? "" : (string)Prop(note, "Title") ?? "",
                Body = note == null ? "" : (string)Prop(note, "Body") ?? "",
                Data = fcm.GetValue("data", StringComparison.OrdinalIgnoreCase)
            };
            notifications.Add(n);
            Log("push notification " + n.Id + " to user " + to.Id + (to.FcmId == null ? " (no push token)" : "") + ": " + n.Title + " - " + n.Body);
            return Ok(new { NotificationId = n.Id, Body = n.Body, Title = n.Title }, "notification sent");
        }
    }
}
