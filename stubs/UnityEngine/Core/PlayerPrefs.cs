// Stand-in for Unity's PlayerPrefs (UnityEngine): typed keys kept in a plain text file (PLAYERPREFS_FILE, else ./playerprefs.txt). Not Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>File lines are `type<TAB>key<TAB>value` with type i, f or s; tab, newline and backslash escaped.
    /// Loaded on first use, written on every Set/DeleteKey/DeleteAll/Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, KeyValuePair<char, string>> data;
        static string loadedPath;

        public static string FilePath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                return string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt") : env;
            }
        }

        /// <summary>Drops the cache; the next call reads the file named by PLAYERPREFS_FILE now.</summary>
        public static void Reload() { data = null; loadedPath = null; }

        static Dictionary<string, KeyValuePair<char, string>> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, KeyValuePair<char, string>>();
                loadedPath = FilePath;
                if (File.Exists(loadedPath))
                    foreach (string line in File.ReadAllLines(loadedPath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3 || p[0].Length != 1) continue;
                        data[Unescape(p[1])] = new KeyValuePair<char, string>(p[0][0], Unescape(p[2]));
                    }
                return data;
            }
        }

        public static void Save()
        {
            Dictionary<string, KeyValuePair<char, string>> d = Data;
            StringBuilder sb = new StringBuilder();
            List<string> keys = new List<string>(d.Keys);
            keys.Sort(StringComparer.Ordinal);
            foreach (string k in keys)
                sb.Append(d[k].Key).Append('\t').Append(Escape(k)).Append('\t').Append(Escape(d[k].Value)).Append('\n');
            string dir = Path.GetDirectoryName(Path.GetFullPath(loadedPath));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(loadedPath, sb.ToString());
        }

        /// <summary>
        /// Unity keeps changes in memory until Save is called or the application quits. Here each
        /// Set, DeleteKey and DeleteAll rewrites the whole file at once.
        /// </summary>
        static void Set(string key, char type, string value)
        {
            Data[key ?? ""] = new KeyValuePair<char, string>(type, value ?? "");
            Save();
        }

        static bool TryGet(string key, char type, out string value)
        {
            value = null;
            if (key == null || !Data.TryGetValue(key, out KeyValuePair<char, string> e) || e.Key != type) return false;
            value = e.Value;
            return true;
        }

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value);

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) =>
            TryGet(key, 'i', out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int r) ? r : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) =>
            TryGet(key, 'f', out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float r) ? r : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => TryGet(key, 's', out string v) ? v : defaultValue;

        public static bool HasKey(string key) => key != null && Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (key != null && Data.Remove(key)) { } Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
