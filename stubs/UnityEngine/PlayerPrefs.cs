// Stand-in for UnityEngine.PlayerPrefs: keys kept in memory; Save() writes them as JSON to the
// file named by Load(path), which reads that file back if it exists.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Stored
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Stored prefs = new Stored();
        static string file;

        /// <summary>
        /// Sets the file that Save writes and reads it if it exists; otherwise the prefs start
        /// empty. Load(null) empties them and names no file.
        /// </summary>
        public static void Load(string path)
        {
            file = path;
            prefs = path != null && File.Exists(path)
                ? JsonSerializer.Deserialize<Stored>(File.ReadAllText(path))
                : new Stored();
        }

        /// <summary>
        /// Writes only when called, and only once Load has named a file, whereas Unity also writes
        /// prefs to platform storage by itself when the application quits.
        /// </summary>
        public static void Save()
        {
            if (file != null)
            {
                File.WriteAllText(file, JsonSerializer.Serialize(prefs));
            }
        }

        public static bool HasKey(string key)
        {
            return prefs.ints.ContainsKey(key) || prefs.floats.ContainsKey(key) || prefs.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            prefs.ints.Remove(key);
            prefs.floats.Remove(key);
            prefs.strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            prefs.ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            DeleteKey(key);
            prefs.floats[key] = value;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            prefs.strings[key] = value;
        }

        /// <summary>
        /// Private here, whereas Unity makes the overloads that take a default value public.
        /// </summary>
        static int GetInt(string key, int defaultValue)
        {
            int value;
            return prefs.ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        static float GetFloat(string key, float defaultValue)
        {
            float value;
            return prefs.floats.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        static string GetString(string key, string defaultValue)
        {
            string value;
            return prefs.strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }
    }
}
