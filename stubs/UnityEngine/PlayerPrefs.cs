// Stand-in for UnityEngine.PlayerPrefs (the engine is not on this machine): the keys live in
// PlayerPrefs.json under Application.persistentDataPath, read when first needed and written on every change.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static JObject _prefs;
        private static string _file;

        /// <summary>Host/test hook: forgets what was read, so the next call reads the current data folder.</summary>
        public static void Reload() { _prefs = null; }

        private static JObject Prefs
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (_prefs == null || file != _file)
                {
                    _file = file;
                    _prefs = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
                }
                return _prefs;
            }
        }

        private static T Get<T>(string key, T defaultValue, JTokenType type)
        {
            var token = Prefs[key];
            return token != null && token.Type == type ? token.ToObject<T>() : defaultValue;
        }

        private static void Set(string key, JToken value)
        {
            Prefs[key] = value;
            Save();
        }

        private static void Save()
        {
            var prefs = Prefs;
            File.WriteAllText(_file, prefs.ToString(Formatting.Indented));
        }

        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue, JTokenType.String); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue, JTokenType.Integer); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue, JTokenType.Float); }

        /// <summary>A null value is kept as an empty string.</summary>
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, (double)value); }

        public static void DeleteKey(string key)
        {
            if (Prefs.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Prefs.RemoveAll();
            Save();
        }
    }
}
