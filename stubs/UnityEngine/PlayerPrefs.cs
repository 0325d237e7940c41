// Stand-in for the engine's PlayerPrefs: the values persist as JSON in <dir>/playerprefs.json, where dir is
// env GAME_DATA_DIR if set, else $HOME/.local/share/game-standin. The file is read at first use and written on
// every Set/DeleteKey. Each key holds one type; a Get of another type answers the default, as
// the engine does. Reload() is a stand-in hook: it re-reads the file (after GAME_DATA_DIR changed, say).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }

    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values;
        static string loadedFrom;

        // Folder of the stand-in's saved data (also Application.persistentDataPath).
        internal static string DataDirectory
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    string home = Environment.GetEnvironmentVariable("HOME");
                    if (string.IsNullOrEmpty(home)) home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    dir = Path.Combine(home, ".local", "share", "game-standin");
                }
                return dir;
            }
        }

        static string FilePath(string dir) { return Path.Combine(dir, "playerprefs.json"); }

        public static void Reload() { lock (gate) Load(); }

        static Dictionary<string, object> Values { get { if (values == null) Load(); return values; } }

        static void Load()
        {
            values = new Dictionary<string, object>();
            loadedFrom = DataDirectory;
            string path = FilePath(loadedFrom);
            if (!File.Exists(path)) return;
            try
            {
                JObject root = JObject.Parse(File.ReadAllText(path));
                foreach (var p in root.Properties())
                {
                    var entry = p.Value as JObject;
                    if (entry == null) continue;
                    string type = (string)entry["type"];
                    JToken v = entry["value"];
                    if (type == "int") values[p.Name] = (int)v;
                    else if (type == "float") values[p.Name] = (float)v;
                    else if (type == "string") values[p.Name] = (string)v ?? string.Empty;
                }
            }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message); }
        }

        static void Write()
        {
            var root = new JObject();
            foreach (var kv in values)
            {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                root[kv.Key] = new JObject { ["type"] = type, ["value"] = JToken.FromObject(kv.Value) };
            }
            try
            {
                Directory.CreateDirectory(loadedFrom);
                string path = FilePath(loadedFrom), tmp = path + ".tmp";
                File.WriteAllText(tmp, root.ToString(Formatting.Indented));
                File.Move(tmp, path, true);
            }
            catch (Exception e) { throw new PlayerPrefsException("Could not store preference value: " + e.Message); }
        }

        static void Set(string key, object value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (gate) { Values[key] = value; Write(); }
        }

        static T Get<T>(string key, T defaultValue)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (gate) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        /// <summary>
        /// Unity also has GetFloat(key, defaultValue). This stub has only the one-argument form, so
        /// a float key that is missing or holds another type always answers 0.
        /// </summary>
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, string.Empty); }

        public static bool HasKey(string key) { lock (gate) return key != null && Values.ContainsKey(key); }
        /// <summary>
        /// Unity's PlayerPrefs also provides DeleteAll and Save. This stub provides neither.
        /// </summary>
        public static void DeleteKey(string key) { lock (gate) { if (key != null && Values.Remove(key)) Write(); } }
    }
}
