// Stand-in for the Velrora backend server: subscription packages, goods, sources and the in-app purchase log.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace VelroraServerStandIn
{
    /// <summary>How a good is paid and what it gives; the same numbers as the client's GoodType enum.</summary>
    public enum GoodKind
    {
        Free = 1, Src2Src = 2, Jbin2Src = 3, Src2Param = 4, Jbin2Param = 5, Src2Evnt = 6, Jbin2Evnt = 7,
        Cafe2Src = 8, Cafe2Param = 9, Cafe2Evnt = 10, Src2SrcParam = 11
    }

    public partial class VelroraBackend
    {
        private class Package
        {
            public int Id, Price;
            public string Title, Description, ShortCode, JoinCode, LeaveCode, SKU;
        }

        private class Subscription
        {
            public int UserId, PackageId;
            public string Phone;
        }

        private class Good
        {
            public string Key, Title, CashUnit, DestinationSource;
            public long Cash, DestinationAmount;
            public int Discount;
            public GoodKind Type;

            public long FinalCash { get { return Cash - Cash * Discount / 100; } }
        }

        private readonly List<Package> packages = new List<Package>();
        private readonly List<Subscription> subscriptions = new List<Subscription>();
        private readonly Dictionary<string, string> subscribeCodes = new Dictionary<string, string>();
        private readonly List<Good> goods = new List<Good>();
        private readonly List<JObject> sourceLog = new List<JObject>();
        private readonly HashSet<string> inAppOrders = new HashSet<string>();

        /// <summary>
        /// Seeding: an operator subscription package. Subscribing goes through a code that the
        /// server prints (as the operator's SMS would bring it); sku is the store product id.
        /// </summary>
        public int AddPackage(string title, int price, string sku = null, string shortCode = null, string joinCode = null, string leaveCode = null, string description = "")
        {
            lock (gate)
            {
                var p = new Package
                {
                    Id = packages.Count + 1, Title = title, Price = price, SKU = sku, ShortCode = shortCode,
                    JoinCode = joinCode, LeaveCode = leaveCode, Description = description
                };
                packages.Add(p);
                return p.Id;
            }
        }

        /// <summary>
        /// Seeding: a good. Src* types are paid with cash (less discount percent) from the user's
        /// source named cashUnit; Jbin* and Cafe* are paid outside (a store token). *2Src give
        /// destinationAmount of source destinationSource, *2Param apply the StorageParameters sent
        /// with good/buy, *2Evnt join the club MyClubId sent with good/buy.
        /// </summary>
        public void AddGood(string key, string title, long cash, string cashUnit = "Coin", GoodKind type = GoodKind.Src2Src, string destinationSource = null, long destinationAmount = 0, int discount = 0)
        {
            lock (gate)
            {
                goods.RemoveAll(g => g.Key == key);
                goods.Add(new Good
                {
                    Key = key, Title = title, Cash = cash, CashUnit = cashUnit, Type = type,
                    DestinationSource = destinationSource, DestinationAmount = destinationAmount, Discount = discount
                });
            }
        }

        private void CommerceRoutes()
        {
            On("GET", Family.Core, "subscribepackage/getall", c =>
            {
                var u = Me(c);
                return Page(c, packages, p => new
                {
                    Id = p.Id, Title = p.Title, Description = p.Description, Price = p.Price,
                    CanBuy = !subscriptions.Any(s => s.UserId == u.Id && s.PackageId == p.Id),
                    JoinCode = p.JoinCode, LeaveCode = p.LeaveCode, ShortCode = p.ShortCode, SKU = p.SKU
                });
            });
            On("POST", Family.Core, "subscribepackage/join", SubscribeJoin);
            On("POST", Family.Core, "subscribepackage/joinverify", SubscribeVerify);
            On("POST", Family.Core, "subscribepackage/cancel", SubscribeCancel);

            On("GET", Family.Core, "source/getmyvalue/{key}", c => Ok(SourceOf(Me(c), c.Path("key"))));
            On("POST", Family.Core, "source/setmyvalue/{key}", SetSource);

            On("GET", Family.Core, "good/get", c => Ok(goods.Select(g => new
            {
                Key = g.Key, Title = g.Title, Cash = g.Cash, Discount = g.Discount, FinalCash = g.FinalCash, CashUnit = g.CashUnit
            }).ToList()));
            On("POST", Family.Core, "good/purchase", PurchaseGood);
            On("POST", Family.Core, "good/buy", BuyGood);

            On("POST", Family.Core, "cafebazar/createlog", c =>
            {
                var u = Me(c);
                string order = c.Need("D_orderId");
                if (!inAppOrders.Add(order))
                    throw Fail(409, "order " + order + " is already logged");
                Log("in-app purchase log from user " + u.Id + ": item " + c.Str("D_itemID") + ", price " + c.Str("D_price") + ", order " + order);
                return Ok("logged", "purchase logged");
            });
        }

        #region Packages

        private Package NeedPackage(Call c)
        {
            Package p = null;
            if (c.Has("SubscribePackageId"))
                p = packages.FirstOrDefault(x => x.Id == c.Int("SubscribePackageId"));
            else if (c.Has("SKU"))
                p = packages.FirstOrDefault(x => x.SKU != null && x.SKU == c.Str("SKU"));
            else
                throw Fail(400, "SubscribePackageId or SKU is required");
            if (p == null)
                throw Fail(404, "unknown package");
            return p;
        }

        private Reply SubscribeJoin(Call c)
        {
            var u = Me(c);
            var p = NeedPackage(c);
            if (subscriptions.Any(s => s.UserId == u.Id && s.PackageId == p.Id))
                throw Fail(409, "already subscribed to this package");
            string code = NewCode();
            subscribeCodes[u.Id + ":" + p.Id] = code;
            Log("subscription code for package " + p.Id + " (user " + u.Id + "): " + code);
            return Ok(p.ShortCode != null ? "send " + p.JoinCode + " to " + p.ShortCode : "subscription code sent",
                "subscription code sent");
        }

        /// <summary>
        /// With SubscribePackageId + Code + Phone: the operator code from join. With SKU + SKUToken:
        /// a store purchase, which this server has no store to verify with, so it is refused.
        /// </summary>
        private Reply SubscribeVerify(Call c)
        {
            var u = Me(c);
            var p = NeedPackage(c);
            if (!c.Has("Code"))
            {
                // In this stub an SKU purchase of a package always ends in 402. SKUToken is
                // required but is never checked with any store, so only the operator-code path can
                // subscribe a user.
                c.Need("SKUToken");
                throw Fail(402, "the store purchase could not be verified");
            }
            string phone = c.Need("Phone");
            string key = u.Id + ":" + p.Id, expected;
            if (!subscribeCodes.TryGetValue(key, out expected))
                throw Fail(404, "no subscription is waiting for a code");
            if (c.Str("Code").Trim() != expected)
                throw Fail(400, "wrong subscription code");
            subscribeCodes.Remove(key);
            subscriptions.Add(new Subscription { UserId = u.Id, PackageId = p.Id, Phone = phone });
            return Ok(Profile(u), "subscribed");
        }

        private Reply SubscribeCancel(Call c)
        {
            var u = Me(c);
            var p = NeedPackage(c);
            if (subscriptions.RemoveAll(s => s.UserId == u.Id && s.PackageId == p.Id) == 0)
                throw Fail(404, "not subscribed to this package");
            return Ok("subscription cancelled", "subscription cancelled");
        }

        #endregion

        #region Sources

        private static long SourceOf(User u, string key)
        {
            long v;
            return u.Sources.TryGetValue(key, out v) ? v : 0;
        }

        /// <summary>ValueIncrement adds (may be negative), ValueReplacement overwrites; no source goes below 0.</summary>
        private Reply SetSource(Call c)
        {
            var u = Me(c);
            string key = c.Path("key");
            bool inc = c.Has("ValueIncrement"), rep = c.Has("ValueReplacement");
            if (inc == rep)
                throw Fail(400, "send exactly one of ValueIncrement and ValueReplacement");
            long old = SourceOf(u, key);
            long next = inc ? old + c.Long("ValueIncrement") : c.Long("ValueReplacement");
            if (next < 0)
                throw Fail(400, "not enough " + key + ": " + old);
            u.Sources[key] = next;
            sourceLog.Add(new JObject { ["UserId"] = u.Id, ["Key"] = key, ["Old"] = old, ["New"] = next, ["ChangeLog"] = c.Str("ChangeLog"), ["At"] = Now() });
            return Ok(next.ToString(), "source changed");
        }

        #endregion

        #region Goods

        private Good NeedGood(Call c)
        {
            string key = c.Need("GoodKey");
            var g = goods.FirstOrDefault(x => x.Key == key);
            if (g == null)
                throw Fail(404, "unknown good " + key);
            return g;
        }

        private static bool PaidWithSource(GoodKind t)
        {
            return t == GoodKind.Src2Src || t == GoodKind.Src2Param || t == GoodKind.Src2Evnt || t == GoodKind.Src2SrcParam;
        }

        /// <summary>Checks the price can be paid; 402 with {Cash, NeededCash} when it cannot.</summary>
        private void CheckPayment(User u, Good g, Call c)
        {
            if (g.Type == GoodKind.Free)
                return;
            if (!PaidWithSource(g.Type))
            {
                // In this stub a store-paid good (the Jbin* and Cafe* types) never goes through.
                // SKUToken only has to be present and is not checked with any store, so the call
                // always ends in 402. Because BuyGood and PurchaseGood both call this before Pay,
                // no store-paid purchase can complete here.
                c.Need("SKUToken");
                throw Fail(402, "the payment token could not be verified");
            }
            long balance = SourceOf(u, g.CashUnit);
            if (balance < g.FinalCash)
                throw Fail(402, "not enough " + g.CashUnit, new { Cash = balance, NeededCash = g.FinalCash });
        }

        private void Pay(User u, Good g, string what)
        {
            if (!PaidWithSource(g.Type) || g.FinalCash == 0)
                return;
            long old = SourceOf(u, g.CashUnit);
            u.Sources[g.CashUnit] = old - g.FinalCash;
            sourceLog.Add(new JObject { ["UserId"] = u.Id, ["Key"] = g.CashUnit, ["Old"] = old, ["New"] = old - g.FinalCash, ["ChangeLog"] = what + " " + g.Key, ["At"] = Now() });
        }

        private void GiveSource(User u, Good g)
        {
            if (g.DestinationSource == null)
                return;
            u.Sources[g.DestinationSource] = SourceOf(u, g.DestinationSource) + g.DestinationAmount;
        }

        /// <summary>Goods whose reward needs nothing more than the key: Free and the *2Src types.</summary>
        private Reply PurchaseGood(Call c)
        {
            var u = Me(c);
            var g = NeedGood(c);
            if (g.Type != GoodKind.Free && g.Type != GoodKind.Src2Src && g.Type != GoodKind.Jbin2Src && g.Type != GoodKind.Cafe2Src)
                throw Fail(400, "this good needs good/buy");
            CheckPayment(u, g, c);
            Pay(u, g, "purchase");
            GiveSource(u, g);
            return Ok(new { Cash = SourceOf(u, g.CashUnit), NeededCash = g.FinalCash }, "purchased");
        }

        private Reply BuyGood(Call c)
        {
            var u = Me(c);
            var g = NeedGood(c);
            bool toParam = g.Type == GoodKind.Src2Param || g.Type == GoodKind.Jbin2Param || g.Type == GoodKind.Cafe2Param || g.Type == GoodKind.Src2SrcParam;
            bool toEvent = g.Type == GoodKind.Src2Evnt || g.Type == GoodKind.Jbin2Evnt || g.Type == GoodKind.Cafe2Evnt;
            var items = c.Token("StorageParameters") as JArray;
            if (toParam && (items == null || items.Count == 0))
                throw Fail(400, "StorageParameters are required for this good");
            Club club = null;
            if (toEvent)
                club = CheckJoin(u, c.Int("MyClubId"));
            if (items != null)
            {
                var ok = new List<bool>();
                var trial = WriteParameters(u, items, false, ok);
                if (ok.Contains(false))
                    throw Fail(400, "a parameter could not be applied", new { GoodType = (int)g.Type, data = trial });
            }
            CheckPayment(u, g, c);
            Pay(u, g, "buy");
            GiveSource(u, g);
            var results = items == null ? null : WriteParameters(u, items, true);
            if (club != null)
                memberships[u.Id + ":" + club.EventId] = club.Id;
            return Ok(new
            {
                GoodType = (int)g.Type,
                data = results,
                sourceCash = PaidWithSource(g.Type) ? SourceOf(u, g.CashUnit) : (long?)null,
                destinationCash = g.DestinationSource != null ? SourceOf(u, g.DestinationSource) : (long?)null
            }, "bought");
        }

        #endregion
    }
}
