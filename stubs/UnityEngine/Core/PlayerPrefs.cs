// Part of the stand-in for the Unity engine: PlayerPrefs, kept in one file under persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Each value is stored as text with a one-letter type mark: i:, f: or s:.
        static Dictionary<string, string> s_Values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, string>();
                    try { if (File.Exists(FilePath)) s_Values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? s_Values; }
                    catch (JsonException e) { Debug.LogException(e); }
                }
                return s_Values;
            }
        }

        static string Get(string key, char type) { return Values.TryGetValue(key, out var v) && v.Length > 1 && v[0] == type ? v.Substring(2) : null; }
        /// <summary>
        /// Every set writes the whole file at once in this stub, whereas Unity keeps changes in
        /// memory and writes them on Save or when the application quits.
        /// </summary>
        static void Set(string key, char type, string value) { Values[key] = type + ":" + value; Save(); }

        internal static void Reload() { s_Values = null; }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
    }
}
