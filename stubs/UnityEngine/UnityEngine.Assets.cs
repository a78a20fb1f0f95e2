// Stand-in for Unity's assets and storage: Resources, TextAsset, Sprite, Material, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static partial class Resources
    {
        static readonly Dictionary<(Type, string), Object> s_cache = new Dictionary<(Type, string), Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        // Text from ResourcesFolder/<path>.txt (null if absent); a prefab from Engine.Prefabs, else a blank asset
        // object; anything else a blank one; each named as the path's last part and cached per path.
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(Engine.ResourcesFolder, path + ".txt");
            if (type == typeof(Object)) type = File.Exists(file) ? typeof(TextAsset) : typeof(GameObject);
            if (typeof(GameObject) == type && Engine.Prefabs.TryGetValue(path, out GameObject prefab) && prefab != null) return prefab;
            if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)Load(path, typeof(GameObject))).GetComponent(type);
            if (s_cache.TryGetValue((type, path), out Object cached) && cached != null) return cached;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            // Unlike Unity, whose Resources.Load gives null for a path it cannot find, a missing
            // prefab or other non-text asset here becomes a new blank object.
            Object result;
            if (type == typeof(TextAsset))
            {
                if (!File.Exists(file)) return null;
                result = new TextAsset(File.ReadAllText(file));
            }
            else if (type == typeof(GameObject)) result = Engine.CreateAsset(name);
            else result = (Object)Activator.CreateInstance(type, true);
            result.name = name;
            s_cache[(type, path)] = result;
            return result;
        }

        internal static void ResetCache()
        {
            foreach (Object o in s_cache.Values) o.m_destroyed = true;
            s_cache.Clear();
        }
    }

    public partial class TextAsset : Object
    {
        readonly string m_text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_text = text; }
        public string text => m_text;
        public override string ToString() => m_text;
    }

    public partial class Sprite : Object { }

    public partial class Material : Object
    {
        public Color color = Color.white;
    }

    // Values live in memory; UseFile names the file that is read now and written by Save.
    public static partial class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
        static string s_file;

        public static void UseFile(string path)
        {
            lock (s_values)
            {
                s_values.Clear();
                s_file = path;
                if (path == null || !File.Exists(path)) return;
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
                    s_values[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                        : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                }
            }
        }

        public static void Save()
        {
            lock (s_values)
            {
                // With no file set by UseFile, Save writes nothing, while Unity's PlayerPrefs.Save
                // always writes to the platform's own store.
                if (s_file == null) return;
                var lines = new List<string>();
                foreach (var kv in s_values)
                {
                    string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                    string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                    lines.Add(type + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(v));
                }
                string dir = Path.GetDirectoryName(Path.GetFullPath(s_file));
                Directory.CreateDirectory(dir);
                File.WriteAllLines(s_file, lines);
            }
        }

        internal static void ResetAll()
        {
            lock (s_values)
            {
                s_values.Clear();
                s_file = null;
            }
        }

        static T Get<T>(string key, T defaultValue) { lock (s_values) return s_values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
        static void Set(string key, object value) { lock (s_values) s_values[key] = value; }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) { lock (s_values) return s_values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_values) s_values.Remove(key); }
        public static void DeleteAll() { lock (s_values) s_values.Clear(); }
    }
}
