// Stand-in for the game server: one packet in DataFrame's wire form (packetType, body, other, id, flat text values).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>A DataFrame as the server reads and writes it: every value is invariant-culture text.</summary>
    public sealed class Frame
    {
        public string PacketType;
        public string Body;
        public string Other;
        public string Id = Guid.NewGuid().ToString();
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public Frame() { }

        public Frame(string packetType, string body)
        {
            PacketType = packetType;
            Body = body;
        }

        public static Frame Action(string body) => new Frame("ACTION", body);

        public static Frame Parse(JObject jo)
        {
            var frame = new Frame
            {
                PacketType = (string)jo["packetType"],
                Body = (string)jo["body"],
                Other = (string)jo["other"],
                Id = (string)jo["id"] ?? Guid.Empty.ToString(),
            };
            if (jo["values"] is JObject values)
                foreach (JProperty p in values.Properties())
                    frame.Values[p.Name] = Text(p.Value);
            return frame;
        }

        /// <summary>Parses JSON without turning date-like strings into dates, so text stays as sent.</summary>
        public static JToken ParseJson(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return JToken.Load(reader);
        }

        static string Text(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Null: return null;
                case JTokenType.String: return (string)t;
                case JTokenType.Boolean: return (bool)t ? "true" : "false";
                case JTokenType.Object:
                case JTokenType.Array: return t.ToString(Formatting.None);
                default: return Convert.ToString(((JValue)t).Value, CultureInfo.InvariantCulture);
            }
        }

        public JObject ToJObject()
        {
            var values = new JObject();
            foreach (var kv in Values)
                values[kv.Key] = kv.Value;
            return new JObject
            {
                ["packetType"] = PacketType,
                ["body"] = Body,
                ["other"] = Other,
                ["id"] = Id,
                ["values"] = values,
            };
        }

        /// <summary>Stores a value as text: bools as true/false, numbers invariant, JSON as compact JSON.</summary>
        public Frame Set(string key, object value)
        {
            switch (value)
            {
                case null: Values[key] = null; break;
                case string s: Values[key] = s; break;
                case bool b: Values[key] = b ? "true" : "false"; break;
                case JToken j: Values[key] = j.ToString(Formatting.None); break;
                case IFormattable f: Values[key] = f.ToString(null, CultureInfo.InvariantCulture); break;
                default: Values[key] = value.ToString(); break;
            }
            return this;
        }

        public string Get(string key, string def = null) => Values.TryGetValue(key, out var v) && v != null ? v : def;

        public long GetLong(string key, long def = 0) =>
            double.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (long)d : def;

        public int GetInt(string key, int def = 0) => (int)GetLong(key, def);

        public double GetDouble(string key, double def = 0) =>
            double.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : def;

        public bool GetBool(string key, bool def = false) => bool.TryParse(Get(key), out var b) ? b : def;

        public override string ToString() => PacketType == "DELIVER" ? "DELIVER " + Get("packetId") : (PacketType ?? "null") + "/" + (Body ?? "null");
    }
}
