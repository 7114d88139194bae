// Stand-in for UnityEngine.PlayerPrefs (Unity engine, not rebuilt): keys and values kept in memory and written to
// playerprefs.json under Application.persistentDataPath on Save (and read back from it on first use).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Entry
        {
            public string Type { get; set; }
            public string Value { get; set; }
        }

        private static Dictionary<string, Entry> s_values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        private static Dictionary<string, Entry> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, Entry>();
                    string path = FilePath;
                    if (File.Exists(path))
                    {
                        Dictionary<string, Entry> read = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(path));
                        if (read != null)
                        {
                            s_values = read;
                        }
                    }
                }
                return s_values;
            }
        }

        // Forgets the values in memory (unsaved changes are lost); the next use reads the file again.
        internal static void Unload()
        {
            s_values = null;
        }

        private static void Set(string key, string type, string value)
        {
            Values[key] = new Entry { Type = type, Value = value };
        }

        private static string Get(string key, string type)
        {
            Entry e;
            if (Values.TryGetValue(key, out e) && e.Type == type)
            {
                return e.Value;
            }
            return null;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "int", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, "int");
            return v != null ? int.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, "float");
            return v != null ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, "string", value ?? "");
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, "string") ?? defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        /// <summary>
        /// Only this call writes the file, so changes made without it are lost when the program
        /// ends; Unity also writes its preferences to disk when the application quits.
        /// </summary>
        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}
