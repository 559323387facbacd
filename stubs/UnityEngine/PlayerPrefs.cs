// Stand-in for the Unity engine (not the real engine): PlayerPrefs kept as JSON in EngineHost.PlayerPrefsPath (working directory).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;
        static readonly object gate = new object();

        static Dictionary<string, object> Values
        {
            get
            {
                string path = Path.GetFullPath(EngineHost.PlayerPrefsPath);
                if (values != null && loadedFrom == path) return values;
                values = new Dictionary<string, object>();
                loadedFrom = path;
                if (File.Exists(path))
                {
                    try
                    {
                        using var doc = JsonDocument.Parse(File.ReadAllText(path));
                        foreach (var p in doc.RootElement.EnumerateObject())
                        {
                            if (p.Value.ValueKind == JsonValueKind.String) values[p.Name] = p.Value.GetString();
                            else if (p.Value.ValueKind == JsonValueKind.Number)
                            {
                                string raw = p.Value.GetRawText();
                                if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0) values[p.Name] = p.Value.GetSingle();
                                else values[p.Name] = p.Value.GetInt32();
                            }
                        }
                    }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
                }
                return values;
            }
        }

        static void Write()
        {
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                w.WriteStartObject();
                foreach (var kv in values)
                {
                    if (kv.Value is string s) w.WriteString(kv.Key, s);
                    else if (kv.Value is int i) w.WriteNumber(kv.Key, i);
                    else if (kv.Value is float f)
                    {
                        string r = f.ToString("R", CultureInfo.InvariantCulture);
                        if (r.IndexOfAny(new[] { '.', 'E', 'e' }) < 0) r += ".0";
                        w.WritePropertyName(kv.Key); w.WriteRawValue(r);
                    }
                }
                w.WriteEndObject();
            }
            File.WriteAllText(loadedFrom, Encoding.UTF8.GetString(ms.ToArray()));
        }

        /// <summary>
        /// Each change is written to the file at once, unlike Unity, which keeps changes in memory
        /// until Save or a normal quit.
        /// </summary>
        static void Set(string key, object value) { lock (gate) { Values[key] = value; Write(); } }
        static T Get<T>(string key, T defaultValue) { lock (gate) return Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static bool HasKey(string key) { lock (gate) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) { if (Values.Remove(key)) Write(); } }
        public static void DeleteAll() { lock (gate) { Values.Clear(); Write(); } }
        public static void Save() { lock (gate) { if (Values != null) Write(); } }
        internal static void Unload() { lock (gate) { values = null; loadedFrom = null; } }
    }
}
