// Stand-in for Unity's PlayerPrefs: int/float/string values kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store s_Store;
        static string s_File;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        // Read lazily from the file; read again after the data folder changes or EngineLoop.Reset().
        static Store Values
        {
            get
            {
                string file = FilePath;
                if (s_Store == null || s_File != file)
                {
                    s_File = file;
                    s_Store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                }
                return s_Store;
            }
        }

        // Application.Quit: Unity writes the values on quit as well.
        internal static void SaveIfLoaded()
        {
            if (s_Store != null)
                Save();
        }

        internal static void Forget()
        {
            s_Store = null;
            s_File = null;
        }

        static void Remove(string key)
        {
            Store s = Values;
            s.ints.Remove(key);
            s.floats.Remove(key);
            s.strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Values.ints[key] = value;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Values.ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Values.floats[key] = value;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            float value;
            return Values.floats.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Values.strings[key] = value;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            Store s = Values;
            return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Remove(key);
        }

        public static void DeleteAll()
        {
            Store s = Values;
            s.ints.Clear();
            s.floats.Clear();
            s.strings.Clear();
        }

        public static void Save()
        {
            Store s = Values;
            Directory.CreateDirectory(Path.GetDirectoryName(s_File));
            File.WriteAllText(s_File, JsonSerializer.Serialize(s));
        }
    }
}
