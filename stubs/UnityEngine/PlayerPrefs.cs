// Plain stand-in of the Unity engine's PlayerPrefs: kept in a file under the data path, written
// on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath ?? ".", "PlayerPrefs.txt"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                    Load();
                return values;
            }
        }

        static void Load()
        {
            values = new Dictionary<string, object>();
            loadedFrom = FilePath;
            if (!File.Exists(loadedFrom))
                return;
            foreach (var line in File.ReadAllLines(loadedFrom, Encoding.UTF8))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                var key = System.Uri.UnescapeDataString(parts[1]);
                var raw = System.Uri.UnescapeDataString(parts[2]);
                if (parts[0] == "i")
                    values[key] = int.Parse(raw, CultureInfo.InvariantCulture);
                else if (parts[0] == "f")
                    values[key] = float.Parse(raw, CultureInfo.InvariantCulture);
                else
                    values[key] = raw;
            }
        }

        /// <summary>Drops the values read, so that the next access reads the file again (a new run).</summary>
        internal static void Forget()
        {
            values = null;
        }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var pair in Values)
            {
                string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string raw = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(System.Uri.EscapeDataString(pair.Key)).Append('\t').Append(System.Uri.EscapeDataString(raw)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // This stub rewrites the whole file after every set, and DeleteKey and DeleteAll do
            // the same. Unity keeps changes in memory and writes them to disk only on Save or when
            // the application quits.
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }
}
