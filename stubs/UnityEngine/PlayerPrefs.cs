// Stand-in for UnityEngine.PlayerPrefs: typed key-value settings kept in PlayerPrefs.json under Application.persistentDataPath.
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";
        private static readonly object Lock = new object();
        private static JObject _values;
        private static string _loadedFrom;

        public static int GetInt(string key, int defaultValue = 0)
        {
            JToken value = Get(key);
            return value != null && value.Type == JTokenType.Integer ? value.Value<int>() : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, new JValue(value));
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            JToken value = Get(key);
            return value != null && (value.Type == JTokenType.Float || value.Type == JTokenType.Integer) ? value.Value<float>() : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, new JValue(value));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JToken value = Get(key);
            return value != null && value.Type == JTokenType.String ? value.Value<string>() : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, new JValue(value ?? ""));
        }

        /// <summary>Every change is written at once, so Save has nothing left to do but write again.</summary>
        public static void Save()
        {
            lock (Lock)
            {
                Write();
            }
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        /// <summary>The values of the file under the current persistentDataPath (read again when that path changes).</summary>
        private static JObject Values
        {
            get
            {
                string path = FilePath;
                if (_values == null || _loadedFrom != path)
                {
                    _loadedFrom = path;
                    _values = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
                }

                return _values;
            }
        }

        private static JToken Get(string key)
        {
            lock (Lock)
            {
                return Values[key];
            }
        }

        private static void Set(string key, JValue value)
        {
            lock (Lock)
            {
                Values[key] = value;
                // Unity keeps changed prefs in memory until Save or application quit, while this
                // stub rewrites the whole file on every Set.
                Write();
            }
        }

        private static void Write()
        {
            File.WriteAllText(FilePath, Values.ToString());
        }
    }
}
