// Stand-in for UnityEngine.PlayerPrefs: a real key/value store kept in PlayerPrefs.json under
// Application.persistentDataPath, read on first use and written on Save() and on Application.Quit.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    var stored = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, object>>>(File.ReadAllText(FilePath),
                        new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
                    foreach (var kv in stored["int"]) values[kv.Key] = System.Convert.ToInt32(kv.Value);
                    foreach (var kv in stored["float"]) values[kv.Key] = System.Convert.ToSingle(kv.Value);
                    foreach (var kv in stored["string"]) values[kv.Key] = (string)kv.Value;
                }
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void Save()
        {
            var stored = new Dictionary<string, Dictionary<string, object>>
            {
                { "int", new Dictionary<string, object>() }, { "float", new Dictionary<string, object>() }, { "string", new Dictionary<string, object>() }
            };
            foreach (var kv in Values)
                stored[kv.Value is int ? "int" : kv.Value is float ? "float" : "string"][kv.Key] = kv.Value;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(stored, Formatting.Indented));
        }

        // Called by EngineLoop.Reset: forget what was read; the (new) persistentDataPath is read again on first use.
        internal static void Reset() { values = null; }
    }
}
