// Stand-in for Unity's UnityEngine.PlayerPrefs: kept in a JSON file (PlayerPrefs.FilePath), written on every change, so a second launch finds them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Loads every pref lazily from one JSON file into a dictionary, guarded by a single lock. Each
    /// Set, and each Delete that removes something, rewrites the whole file through a temporary
    /// file. Unity, unlike this stub, writes to disk only on Save or on quit. Each value is an
    /// object with one property named after its kind, so getting a pref of the wrong kind gives the
    /// default.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static string s_FilePath;
        static Dictionary<string, JsonElement> s_Values;

        /// The file the prefs live in: set it before first use, or it comes from the environment variable
        /// UNITY_PLAYERPREFS, else ./playerprefs.json. Setting it makes the next use load from the new file.
        public static string FilePath
        {
            get
            {
                lock (gate)
                {
                    if (s_FilePath == null)
                    {
                        string env = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                        s_FilePath = Path.GetFullPath(string.IsNullOrEmpty(env) ? "playerprefs.json" : env);
                    }
                    return s_FilePath;
                }
            }
            set
            {
                lock (gate) { s_FilePath = value == null ? null : Path.GetFullPath(value); s_Values = null; }
            }
        }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, JsonElement>();
                string path = FilePath;
                try
                {
                    if (File.Exists(path))
                        s_Values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) ?? s_Values;
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message); }
                return s_Values;
            }
        }

        static void Write()
        {
            string path = FilePath;
            try
            {
                string dir = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                string tmp = path + ".tmp";
                File.WriteAllText(tmp, JsonSerializer.Serialize(s_Values, new JsonSerializerOptions { WriteIndented = true }));
                File.Move(tmp, path, true);
            }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not write " + path + ": " + e.Message); }
        }

        // Each value is stored with its kind, as Unity keeps int, float and string apart.
        static void Set(string key, object value)
        {
            lock (gate) { Values[key] = JsonSerializer.SerializeToElement(value); Write(); }
        }

        static bool TryGet(string key, JsonValueKind kind, out JsonElement value)
        {
            lock (gate) { return Values.TryGetValue(key, out value) && value.ValueKind == kind; }
        }

        public static void SetInt(string key, int value) => Set(key, new Dictionary<string, int> { ["int"] = value });
        public static void SetFloat(string key, float value) => Set(key, new Dictionary<string, float> { ["float"] = value });
        public static void SetString(string key, string value) => Set(key, new Dictionary<string, string> { ["string"] = value ?? "" });

        public static int GetInt(string key, int defaultValue = 0) =>
            TryGet(key, JsonValueKind.Object, out JsonElement e) && e.TryGetProperty("int", out JsonElement v) ? v.GetInt32() : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            TryGet(key, JsonValueKind.Object, out JsonElement e) && e.TryGetProperty("float", out JsonElement v) ? v.GetSingle() : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            TryGet(key, JsonValueKind.Object, out JsonElement e) && e.TryGetProperty("string", out JsonElement v) ? v.GetString() : defaultValue;

        public static bool HasKey(string key)
        {
            lock (gate) { return Values.ContainsKey(key); }
        }

        public static void DeleteKey(string key)
        {
            lock (gate) { if (Values.Remove(key)) Write(); }
        }

        public static void DeleteAll()
        {
            lock (gate) { Values.Clear(); Write(); }
        }

        public static void Save()
        {
            lock (gate) { _ = Values; Write(); }
        }
    }
}
