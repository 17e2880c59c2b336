using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// One packet: packetType, body and other, an id, and a flat map of key to invariant-culture text
/// (keys may hold dots). JSON shape: {"packetType","body","other","id","values":{key:text}}.
/// Reading a key that is not there throws, so callers test optional keys with HasValue.
/// </summary>
public class DataFrame
{
    public string packetType;
    public string body;
    public string other;
    public Guid id;
    public DateTime receivedTime;

    private Dictionary<string, string> values = new Dictionary<string, string>();

    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public void SetValue(string key, string value)
    {
        Set(key, value);
    }

    public void SetValue(string key, int value)
    {
        Set(key, value.ToString(Inv));
    }

    public void SetValue(string key, long value)
    {
        Set(key, value.ToString(Inv));
    }

    public void SetValue(string key, float value)
    {
        Set(key, value.ToString(Inv));
    }

    public void SetValue(string key, double value)
    {
        Set(key, value.ToString(Inv));
    }

    public void SetValue(string key, bool value)
    {
        Set(key, value ? "true" : "false");
    }

    public void SetValue(string key, Vector3 value)
    {
        Set(key, value.x.ToString(Inv) + "," + value.y.ToString(Inv) + "," + value.z.ToString(Inv));
    }

    public void SetValue(string key, Quaternion value)
    {
        Set(key, value.x.ToString(Inv) + "," + value.y.ToString(Inv) + "," + value.z.ToString(Inv) + "," + value.w.ToString(Inv));
    }

    // Values are locked because a frame may be written to the socket on a worker thread while
    // the game still adds to it.
    private void Set(string key, string text)
    {
        lock (values)
        {
            values[key] = text;
        }
    }

    public bool HasValue(string key)
    {
        lock (values)
        {
            return values.ContainsKey(key);
        }
    }

    public string GetString(string key)
    {
        string text;
        bool found;
        lock (values)
        {
            found = values.TryGetValue(key, out text);
        }
        if (!found)
            throw new KeyNotFoundException("DataFrame has no value \"" + key + "\" (" + packetType + "/" + body + ")");
        return text;
    }

    public int GetInt(string key)
    {
        return int.Parse(GetString(key), NumberStyles.Integer, Inv);
    }

    public long GetLong(string key)
    {
        return long.Parse(GetString(key), NumberStyles.Integer, Inv);
    }

    public float GetFloat(string key)
    {
        return float.Parse(GetString(key), NumberStyles.Float, Inv);
    }

    public bool GetBoolean(string key)
    {
        // bool.Parse ignores case, so "True" and "TRUE" read as true.
        return bool.Parse(GetString(key));
    }

    public Vector3 GetVector3(string key)
    {
        float[] xyz = ParseFloats(GetString(key), 3);
        return new Vector3(xyz[0], xyz[1], xyz[2]);
    }

    public Quaternion GetQuaternion(string key)
    {
        float[] xyzw = ParseFloats(GetString(key), 4);
        return new Quaternion(xyzw[0], xyzw[1], xyzw[2], xyzw[3]);
    }

    private static float[] ParseFloats(string text, int count)
    {
        string[] parts = text.Split(',');
        if (parts.Length != count)
            throw new FormatException("Expected " + count + " numbers: " + text);
        float[] result = new float[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = float.Parse(parts[i], NumberStyles.Float, Inv);
        }
        return result;
    }

    public JObject ToJObject()
    {
        JObject jValues = new JObject();
        lock (values)
        {
            foreach (KeyValuePair<string, string> item in values)
            {
                jValues[item.Key] = item.Value;
            }
        }

        JObject jo = new JObject();
        jo["packetType"] = packetType;
        jo["body"] = body;
        jo["other"] = other;
        jo["id"] = id.ToString();
        jo["values"] = jValues;
        return jo;
    }

    public override string ToString()
    {
        return ToJObject().ToString(Formatting.None);
    }

    public static DataFrame Parse(string json)
    {
        // Dates are left as the text they were sent as.
        using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
        {
            return Parse(JObject.Load(reader));
        }
    }

    /// <summary>
    /// A value that is not a JSON string keeps its text: numbers in invariant culture, bools as
    /// "true"/"false", objects and arrays as compact JSON. A missing or bad "id" gives Guid.Empty.
    /// </summary>
    public static DataFrame Parse(JObject jo)
    {
        DataFrame frame = new DataFrame();
        frame.packetType = (string)jo["packetType"];
        frame.body = (string)jo["body"];
        frame.other = (string)jo["other"];

        Guid id;
        string idText = jo["id"] != null && jo["id"].Type != JTokenType.Null ? jo["id"].ToString() : null;
        frame.id = Guid.TryParse(idText, out id) ? id : Guid.Empty;

        JObject jValues = jo["values"] as JObject;
        if (jValues != null)
        {
            foreach (JProperty property in jValues.Properties())
            {
                frame.values[property.Name] = TokenText(property.Value);
            }
        }
        return frame;
    }

    private static string TokenText(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Null:
            case JTokenType.Undefined:
                return null;
            case JTokenType.String:
                return (string)token;
            case JTokenType.Boolean:
                return (bool)token ? "true" : "false";
            case JTokenType.Integer:
            case JTokenType.Float:
                return ((JValue)token).ToString(Inv);
            case JTokenType.Date:
                // A JObject parsed with date handling turned a date string into a date; "o" text
                // reads back as the same moment.
                object date = ((JValue)token).Value;
                return date is DateTimeOffset ? ((DateTimeOffset)date).ToString("o", Inv) : ((DateTime)date).ToString("o", Inv);
            case JTokenType.Object:
            case JTokenType.Array:
                return token.ToString(Formatting.None);
            default:
                return ((JValue)token).ToString(Inv);
        }
    }
}
