// Stand-in for the Velrora backend server: cloud save and the storage parameters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VelroraServerStandIn
{
    public partial class VelroraBackend
    {
        // (user, event or "", parameter name) -> stored value
        private readonly Dictionary<string, JToken> parameters = new Dictionary<string, JToken>();
        private readonly Dictionary<string, JToken> parameterDefaults = new Dictionary<string, JToken>();

        /// <summary>
        /// Seeding: the default value a parameter answers with (status 201) while a user has stored
        /// none. A default for "Name" also serves the list items "Name_1", "Name_2"...
        /// </summary>
        public void SetParameterDefault(string name, object defaultValue)
        {
            lock (gate)
                parameterDefaults[name] = defaultValue == null ? JValue.CreateNull() : JToken.FromObject(defaultValue);
        }

        private void StorageRoutes()
        {
            On("POST", Family.Core, "storage/set", c =>
            {
                var u = Me(c);
                var data = c.Token("Data");
                if (data == null)
                    throw Fail(400, "Data is required");
                u.CloudData = data.Type == JTokenType.String ? (string)data : data.ToString(Formatting.None);
                return Ok("saved", "cloud data saved");
            });
            On("GET", Family.Core, "storage/get", c => CloudReply(Me(c)));
            On("GET", Family.Core, "storage/getcompetitor", c =>
            {
                Me(c);
                return CloudReply(NeedUser(c.Int("CompetitorUserId")));
            });
            On("GET", Family.Core, "storage/getparameters", c => ReadParameters(c, Me(c)));
            On("GET", Family.Core, "storage/getparametersbyuserid", c =>
            {
                Me(c);
                return ReadParameters(c, NeedUser(c.Int("userId")));
            });
            On("POST", Family.Core, "storage/setparameters", c =>
            {
                var u = Me(c);
                var request = c.Token("request") as JArray;
                if (request == null)
                    throw Fail(400, "request must be an array of parameters");
                var results = WriteParameters(u, request, true);
                return Ok(results, "parameters updated");
            });
        }

        /// <summary>The saved JSON as an object; data null when nothing was saved yet.</summary>
        private static Reply CloudReply(User u)
        {
            if (u.CloudData == null)
                return Ok(null, "no cloud data saved yet");
            JToken parsed;
            try { parsed = JToken.Parse(u.CloudData); }
            catch (JsonException) { parsed = new JValue(u.CloudData); }
            return Ok(parsed);
        }

        /// <summary>"null", empty or -1 mean no event; any other value must name an existing event.</summary>
        private string EventScope(string eventId)
        {
            if (string.IsNullOrWhiteSpace(eventId) || eventId == "null" || eventId == "-1")
                return "";
            int id;
            if (!int.TryParse(eventId.Trim(), out id) || FindEvent(id) == null)
                throw Fail(404, "unknown event " + eventId);
            return id.ToString(CultureInfo.InvariantCulture);
        }

        private static string ParamKey(User u, string scope, string name)
        {
            return u.Id + "\n" + scope + "\n" + name;
        }

        private JToken DefaultOf(string name)
        {
            JToken d;
            if (parameterDefaults.TryGetValue(name, out d))
                return d;
            int us = name.IndexOf('_');
            if (us > 0 && parameterDefaults.TryGetValue(name.Substring(0, us), out d))
                return d;
            return null;
        }

        /// <summary>
        /// Per name: 200 with the stored Value; 201 when nothing is stored but a default is defined
        /// (the client then takes DefaultValue); 204 when there is neither, so the client keeps its
        /// local value.
        /// </summary>
        private Reply ReadParameters(Call c, User u)
        {
            string scope = EventScope(c.Str("eventId"));
            var names = (c.Str("parameters") ?? "").Split(',').Select(n => n.Trim()).Where(n => n.Length > 0);
            var results = new List<object>();
            foreach (string name in names)
            {
                JToken value;
                JToken def = DefaultOf(name);
                if (parameters.TryGetValue(ParamKey(u, scope, name), out value))
                    results.Add(ParamResult(200, "ok", new { Parameter = name, Value = value, DefaultValue = def }));
                else if (def != null)
                    results.Add(ParamResult(201, "not set yet: use the default value", new { Parameter = name, DefaultValue = def }));
                else
                    results.Add(ParamResult(204, "not set yet: keep the local value", new { Parameter = name }));
            }
            return Ok(results);
        }

        private static object ParamResult(int status, string message, object data)
        {
            return new { Status = status, Message = message, Data = data };
        }

        /// <summary>
        /// Applies IParameter items {Parameter, Operation (0 Replace, 1 Increase, 2 Decrease), EventId,
        /// Value}. A bad item answers its own 400/404 and is not stored; with commit false nothing is stored.
        /// </summary>
        private List<object> WriteParameters(User u, JArray items, bool commit, List<bool> okOut = null)
        {
            var results = new List<object>();
            var pending = new Dictionary<string, JToken>();
            foreach (var raw in items)
            {
                var item = raw as JObject;
                string name = item == null ? null : (string)Prop(item, "Parameter");
                if (string.IsNullOrWhiteSpace(name))
                {
                    results.Add(ParamResult(400, "Parameter name is missing", new { Parameter = name ?? "" }));
                    okOut?.Add(false);
                    continue;
                }
                try
                {
                    string scope = EventScope((string)Prop(item, "EventId"));
                    string key = ParamKey(u, scope, name);
                    int op = Operation(Prop(item, "Operation"));
                    JToken value = Prop(item, "Value") ?? JValue.CreateNull();
                    JToken next;
                    if (op == 0)
                        next = value.DeepClone();
                    else
                    {
                        JToken current;
                        if (!pending.TryGetValue(key, out current) && !parameters.TryGetValue(key, out current))
                            current = DefaultOf(name) ?? new JValue(0L);
                        next = AddNumbers(current, value, op == 2);
                    }
                    pending[key] = next;
                    results.Add(ParamResult(200, "ok", new { Parameter = name, NewValue = next, DefaultValue = DefaultOf(name) }));
                    okOut?.Add(true);
                }
                catch (ApiError e)
                {
                    results.Add(ParamResult(e.Status, e.Message, new { Parameter = name }));
                    okOut?.Add(false);
                }
            }
            if (commit)
                foreach (var kv in pending)
                    parameters[kv.Key] = kv.Value;
            return results;
        }

        private static JToken Prop(JObject o, string name)
        {
            var t = o.GetValue(name, StringComparison.OrdinalIgnoreCase);
            return t == null || t.Type == JTokenType.Null ? null : t;
        }

        private static int Operation(JToken t)
        {
            if (t == null)
                return 0;
            long n;
            if (TryLong(t, out n) && n >= 0 && n <= 2)
                return (int)n;
            switch (t.ToString().Trim().ToLowerInvariant())
            {
                case "replace": return 0;
                case "increase": return 1;
                case "decrease": return 2;
            }
            throw Fail(400, "unknown Operation " + t);
        }

        private static JToken AddNumbers(JToken current, JToken delta, bool subtract)
        {
            long a, b;
            if (TryLong(current, out a) && TryLong(delta, out b))
                return new JValue(subtract ? a - b : a + b);
            double x, y;
            if (!TryDouble(current, out x))
                throw Fail(400, "the stored value is not a number");
            if (!TryDouble(delta, out y))
                throw Fail(400, "Value must be a number for Increase and Decrease");
            return new JValue(subtract ? x - y : x + y);
        }

        private static bool TryDouble(JToken t, out double v)
        {
            v = 0;
            if (t == null)
                return false;
            if (t.Type == JTokenType.Integer || t.Type == JTokenType.Float)
            {
                v = (double)t;
                return true;
            }
            return t.Type == JTokenType.String &&
                   double.TryParse((string)t, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
        }
    }
}
