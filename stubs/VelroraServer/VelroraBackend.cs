// Stand-in for the Velrora backend server: the HTTP listener, the router and the Response<T> envelope.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using BigGustave;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VelroraServerStandIn
{
    /// <summary>
    /// A small in-memory backend on 127.0.0.1. Core calls live under "api/standalone/", prediction
    /// calls under "api/", banner files under "Content/Banner/". Every answer is the envelope
    /// {"status","data","message","totalpage"}, sent with the HTTP status equal to "status".
    /// All state sits behind one lock, so requests are handled one at a time.
    /// </summary>
    public partial class VelroraBackend
    {
        /// <summary>"http://127.0.0.1:PORT/". Both FireyULR and PanelUrl are set to this.</summary>
        public string BaseUrl { get; private set; }

        /// <summary>Where verification codes, new passwords and pushes are printed.</summary>
        public Action<string> Log = Console.WriteLine;

        private HttpListener listener;
        private Thread loop;
        private readonly object gate = new object();
        private readonly List<Route> routes = new List<Route>();

        private static readonly JsonSerializer Json = JsonSerializer.Create(new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore
        });

        private VelroraBackend()
        {
            AccountRoutes();
            StorageRoutes();
            LeaderboardRoutes();
            CommerceRoutes();
            SocialRoutes();
            EventRoutes();
        }

        /// <summary>Starts listening; port 0 picks a free port.</summary>
        public static VelroraBackend Start(int port = 0)
        {
            var backend = new VelroraBackend();
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    l.Start();
                }
                catch (HttpListenerException)
                {
                    l.Close();
                    if (port != 0 || attempt >= 10)
                        throw;
                    continue;
                }
                backend.listener = l;
                backend.BaseUrl = "http://127.0.0.1:" + p + "/";
                break;
            }
            backend.loop = new Thread(backend.Serve) { IsBackground = true, Name = "VelroraBackend" };
            backend.loop.Start();
            return backend;
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            if (l == null)
                return;
            try { l.Stop(); } catch (ObjectDisposedException) { }
            l.Close();
            loop?.Join(2000);
        }

        /// <summary>
        /// Seeding from a JSON file (the start's seed.json): leaderboards, packages, goods, events with
        /// their clubs and matches (home and away by club title), and parameterDefaults. Field names are
        /// the seeding methods' parameter names; description and bannerImage may be written as JSON.
        /// </summary>
        public void LoadData(string path)
        {
            var data = JObject.Parse(File.ReadAllText(path));
            Func<JToken, string> text = t => t == null || t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);
            foreach (var b in data["leaderboards"])
                AddLeaderboard((string)b["title"], (string)b["parameterKey"], (int)b["gameKey"], (string)b["description"], (bool)b["accumulate"], (int)b["eventId"]);
            foreach (var p in data["packages"])
                AddPackage((string)p["title"], (int)p["price"], (string)p["sku"], (string)p["shortCode"], (string)p["joinCode"], (string)p["leaveCode"], (string)p["description"]);
            foreach (var g in data["goods"])
                AddGood((string)g["key"], (string)g["title"], (long)g["cash"], (string)g["cashUnit"], g["type"].ToObject<GoodKind>(),
                    (string)g["destinationSource"], (long)g["destinationAmount"], (int)g["discount"]);
            foreach (var e in data["events"])
            {
                int id = AddEvent((string)e["title"], (long)e["startedAt"], (long)e["endedAt"], text(e["description"]), (long)e["joinCash"], (string)e["cashUnit"], text(e["bannerImage"]));
                var clubIds = e["clubs"].ToDictionary(c => (string)c["title"], c => AddClub(id, (string)c["title"], text(c["description"]), text(c["bannerImage"])));
                foreach (var m in e["matches"])
                    AddMatch(id, clubIds[(string)m["home"]], clubIds[(string)m["away"]], (long)m["occurrenceDate"], (long)m["predictionDeadline"],
                        (string)m["title"], text(m["description"]), text(m["bannerImage"]));
            }
            foreach (var p in ((JObject)data["parameterDefaults"]).Properties())
                SetParameterDefault(p.Name, p.Value.ToObject<object>());
        }

        private static int FreePort()
        {
            var t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            int p = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
            return p;
        }

        private void Serve()
        {
            while (true)
            {
                var l = listener;
                if (l == null || !l.IsListening)
                    return;
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        #region Routing

        private enum Family { Core, Prediction }

        private class Route
        {
            public string Verb;
            public Family Family;
            public string[] Parts;
            public Func<Call, Reply> Handler;
        }

        /// <summary>Registers a route; a part written "{name}" captures that path segment.</summary>
        private void On(string verb, Family family, string path, Func<Call, Reply> handler)
        {
            routes.Add(new Route { Verb = verb, Family = family, Parts = path.Split('/'), Handler = handler });
        }

        private void Handle(HttpListenerContext ctx)
        {
            Reply reply;
            try
            {
                string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
                if (path.StartsWith("Content/Banner/", StringComparison.OrdinalIgnoreCase) && ctx.Request.HttpMethod == "GET")
                {
                    ServeBanner(ctx, Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1)));
                    return;
                }
                Family family;
                if (path.StartsWith("api/standalone/", StringComparison.OrdinalIgnoreCase))
                {
                    family = Family.Core;
                    path = path.Substring("api/standalone/".Length);
                }
                else if (path.StartsWith("api/", StringComparison.OrdinalIgnoreCase))
                {
                    family = Family.Prediction;
                    path = path.Substring("api/".Length);
                }
                else
                    throw Fail(404, "unknown endpoint");
                string[] segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(Uri.UnescapeDataString).ToArray();
                reply = Dispatch(ctx.Request, family, segments);
            }
            catch (ApiError e)
            {
                reply = new Reply { Status = e.Status, Message = e.Message, Data = e.Payload };
            }
            catch (JsonException e)
            {
                reply = new Reply { Status = 400, Message = "malformed JSON: " + e.Message };
            }
            catch (Exception e)
            {
                reply = new Reply { Status = 500, Message = "server error: " + e.Message };
            }
            WriteEnvelope(ctx, reply);
        }

        private Reply Dispatch(HttpListenerRequest http, Family family, string[] segments)
        {
            bool pathKnown = false;
            foreach (var route in routes)
            {
                if (route.Family != family || route.Parts.Length != segments.Length)
                    continue;
                var captures = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                bool match = true;
                for (int i = 0; i < segments.Length && match; i++)
                {
                    string part = route.Parts[i];
                    if (part.StartsWith("{"))
                        captures[part.Trim('{', '}')] = segments[i];
                    else
                        match = string.Equals(part, segments[i], StringComparison.OrdinalIgnoreCase);
                }
                if (!match)
                    continue;
                pathKnown = true;
                if (!string.Equals(route.Verb, http.HttpMethod, StringComparison.OrdinalIgnoreCase))
                    continue;
                var call = new Call(http, family, captures);
                lock (gate)
                    return route.Handler(call);
            }
            throw pathKnown ? Fail(405, "method not allowed") : Fail(404, "unknown endpoint");
        }

        private static void WriteEnvelope(HttpListenerContext ctx, Reply reply)
        {
            var envelope = new JObject
            {
                ["status"] = reply.Status,
                ["data"] = reply.Data == null ? JValue.CreateNull() : JToken.FromObject(reply.Data, Json),
                ["message"] = reply.Message ?? "",
                ["totalpage"] = reply.TotalPage
            };
            byte[] body = Encoding.UTF8.GetBytes(envelope.ToString(Formatting.None));
            Send(ctx, reply.Status, "application/json; charset=utf-8", body);
        }

        private static void Send(HttpListenerContext ctx, int status, string contentType, byte[] body)
        {
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = contentType;
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
            catch (Exception)
            {
                ctx.Response.Abort();
            }
        }

        #endregion

        #region Requests and replies

        private class Reply
        {
            public int Status = 200;
            public object Data;
            public string Message = "ok";
            public int TotalPage;
        }

        private static Reply Ok(object data, string message = "ok", int status = 200)
        {
            return new Reply { Status = status, Data = data, Message = message };
        }

        private class ApiError : Exception
        {
            public readonly int Status;
            public readonly object Payload;

            public ApiError(int status, string message, object data) : base(message)
            {
                Status = status;
                Payload = data;
            }
        }

        private static ApiError Fail(int status, string message, object data = null)
        {
            return new ApiError(status, message, data);
        }

        /// <summary>
        /// One request: the path captures, the arguments (query string for GET, JSON body for POST,
        /// names matched case-insensitively) and the headers.
        /// </summary>
        private class Call
        {
            public readonly Family Family;
            public readonly HttpListenerRequest Http;
            private readonly Dictionary<string, string> captures;
            private readonly Dictionary<string, JToken> args = new Dictionary<string, JToken>(StringComparer.OrdinalIgnoreCase);

            public Call(HttpListenerRequest http, Family family, Dictionary<string, string> captures)
            {
                Http = http;
                Family = family;
                this.captures = captures;
                // The client does not URL-encode query values, so '+' stays a plus sign here.
                string raw = http.RawUrl ?? "";
                int q = raw.IndexOf('?');
                if (q >= 0)
                {
                    foreach (string pair in raw.Substring(q + 1).Split('&'))
                    {
                        if (pair.Length == 0)
                            continue;
                        int eq = pair.IndexOf('=');
                        string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                        string value = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
                        args[key] = new JValue(value);
                    }
                }
                if (http.HttpMethod == "POST" && http.HasEntityBody)
                {
                    string text;
                    using (var reader = new StreamReader(http.InputStream, Encoding.UTF8))
                        text = reader.ReadToEnd();
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        var body = JToken.Parse(text) as JObject;
                        if (body == null)
                            throw Fail(400, "the request body must be a JSON object");
                        foreach (var prop in body.Properties())
                            args[prop.Name] = prop.Value;
                    }
                }
            }

            public string Path(string name)
            {
                return captures[name];
            }

            public string Header(string name)
            {
                return Http.Headers[name];
            }

            public bool Has(string name)
            {
                JToken t;
                return args.TryGetValue(name, out t) && t.Type != JTokenType.Null;
            }

            public JToken Token(string name)
            {
                JToken t;
                return args.TryGetValue(name, out t) && t.Type != JTokenType.Null ? t : null;
            }

            public string Str(string name)
            {
                var t = Token(name);
                if (t == null)
                    return null;
                return t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);
            }

            /// <summary>A non-empty, trimmed string, or 400.</summary>
            public string Need(string name)
            {
                string s = Str(name);
                if (string.IsNullOrWhiteSpace(s))
                    throw Fail(400, name + " is required");
                return s.Trim();
            }

            public long Long(string name)
            {
                var t = Token(name);
                if (t == null)
                    throw Fail(400, name + " is required");
                long v;
                if (!TryLong(t, out v))
                    throw Fail(400, name + " must be a whole number");
                return v;
            }

            public long Long(string name, long fallback)
            {
                return Has(name) ? Long(name) : fallback;
            }

            public int Int(string name)
            {
                long v = Long(name);
                if (v < int.MinValue || v > int.MaxValue)
                    throw Fail(400, name + " is out of range");
                return (int)v;
            }

            public int Int(string name, int fallback)
            {
                return Has(name) ? Int(name) : fallback;
            }

            public bool? Bool(string name)
            {
                var t = Token(name);
                if (t == null)
                    return null;
                if (t.Type == JTokenType.Boolean)
                    return (bool)t;
                bool b;
                if (bool.TryParse(t.ToString(), out b))
                    return b;
                throw Fail(400, name + " must be true or false");
            }
        }

        private static bool TryLong(JToken t, out long v)
        {
            v = 0;
            if (t == null)
                return false;
            if (t.Type == JTokenType.Integer)
            {
                v = (long)t;
                return true;
            }
            if (t.Type == JTokenType.Float)
            {
                double d = (double)t;
                v = (long)d;
                return d == Math.Floor(d);
            }
            return t.Type == JTokenType.String &&
                   long.TryParse(((string)t).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
        }

        /// <summary>
        /// Answers one page of a list: "pageindex" (from 0, default 0) and "pagesize" (default 10)
        /// come from the request, and totalpage is the number of pages.
        /// </summary>
        private static Reply Page<T>(Call call, IEnumerable<T> all, Func<T, object> map, string message = "ok")
        {
            var list = all.ToList();
            int index = Math.Max(0, call.Int("pageindex", 0));
            int size = call.Int("pagesize", 10);
            if (size < 1)
                throw Fail(400, "pagesize must be at least 1");
            return new Reply
            {
                Data = list.Skip(index * size).Take(size).Select(map).ToList(),
                Message = message,
                TotalPage = (list.Count + size - 1) / size
            };
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        private static string NewToken()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        }

        private static string NewCode()
        {
            return RandomNumberGenerator.GetInt32(10000, 100000).ToString(CultureInfo.InvariantCulture);
        }

        #endregion

        #region Placeholder PNG

        private static byte[] placeholderPng;

        /// <summary>A 4x4 opaque white PNG (written with BigGustave), built once.</summary>
        private static byte[] PlaceholderPng()
        {
            if (placeholderPng != null)
                return placeholderPng;
            var builder = PngBuilder.Create(4, 4, true);
            for (int y = 0; y < 4; y++)
                for (int x = 0; x < 4; x++)
                    builder.SetPixel(new Pixel(255, 255, 255, 255, false), x, y);
            using (var png = new MemoryStream())
            {
                builder.Save(png);
                placeholderPng = png.ToArray();
            }
            return placeholderPng;
        }

        #endregion
    }
}
