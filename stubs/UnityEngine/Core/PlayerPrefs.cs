// Part of the engine stand-in: PlayerPrefs, kept in memory and written by Save to PlayerPrefs.json in persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        static Dictionary<string, object> s_Data;

        /// <summary>
        /// Unity keeps PlayerPrefs in a store that depends on the platform, such as the registry on
        /// Windows or a plist on macOS. This stub instead reads and writes one JSON file under
        /// persistentDataPath.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        /// <summary>The values, read from the file at first use after a launch.</summary>
        static Dictionary<string, object> Data
        {
            get
            {
                if (s_Data != null) return s_Data;
                s_Data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                        s_Data[p.Name] = p.Value.Type == JTokenType.Integer ? (object)p.Value.Value<int>()
                            : p.Value.Type == JTokenType.Float ? p.Value.Value<float>() : (object)p.Value.Value<string>();
                return s_Data;
            }
        }

        static void Set(string key, object value)
        {
            lock (s_Lock) Data[key] = value;
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (s_Lock) return Data.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static bool HasKey(string key)
        {
            lock (s_Lock) return Data.ContainsKey(key);
        }
        public static void DeleteKey(string key)
        {
            lock (s_Lock) Data.Remove(key);
        }
        public static void DeleteAll()
        {
            lock (s_Lock) Data.Clear();
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                var o = new JObject();
                foreach (var kv in Data) o[kv.Key] = new JValue(kv.Value);
                File.WriteAllText(FilePath, o.ToString(Formatting.Indented));
            }
        }

        /// <summary>Forgets the values in memory (a fresh launch reads the file again).</summary>
        internal static void ClearCache()
        {
            lock (s_Lock) s_Data = null;
        }
    }
}
