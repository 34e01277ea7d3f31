// Stand-in for Unity's PlayerPrefs (engine stand-in): kept in PlayerPrefs.txt in Application.persistentDataPath, rewritten at each change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static readonly List<string> order = new List<string>();

        /// <summary>
        /// Unity reads its prefs from a platform store, but this stub reads the text file before
        /// the class is first used. Load clears the values in memory and reads the file again.
        /// </summary>
        static PlayerPrefs() { Load(); }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath ?? "", "PlayerPrefs.txt"); } }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (values.Remove(key)) { order.Remove(key); Save(); } }

        static void Set(string key, object value)
        {
            if (!values.ContainsKey(key)) order.Add(key);
            values[key] = value;
            Save();
        }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var k in order)
            {
                var v = values[k];
                string type = v is int ? "i" : v is float ? "f" : "s";
                string text = v is float f ? f.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(v, CultureInfo.InvariantCulture);
                sb.Append(Escape(k)).Append('\t').Append(type).Append('\t').Append(Escape(text)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, sb.ToString());
        }

        internal static void Load()
        {
            values.Clear(); order.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllText(FilePath).Split('\n'))
            {
                var f = Split(line.TrimEnd('\r'));
                if (f.Count != 3) continue;
                object v = null;
                if (f[1] == "i" && int.TryParse(f[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) v = i;
                else if (f[1] == "f" && float.TryParse(f[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var fl)) v = fl;
                else if (f[1] == "s") v = f[2];
                if (v == null) continue;
                if (!values.ContainsKey(f[0])) order.Add(f[0]);
                values[f[0]] = v;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

        static List<string> Split(string line)
        {
            var r = new List<string>();
            var sb = new StringBuilder();
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '\t') { r.Add(sb.ToString()); sb.Clear(); }
                else if (c == '\\' && i + 1 < line.Length)
                {
                    char n = line[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n);
                }
                else sb.Append(c);
            }
            r.Add(sb.ToString());
            return r;
        }
    }
}
