// Stand-in for the Unity engine (headless, no rendering, no sound): Resources folder loading and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".txt", ".xml", ".json", ".bytes", ".resx", ".csv" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(path);
            foreach (string file in Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f))
            {
                Object asset;
                if (!cache.TryGetValue(file, out asset) || asset == null) asset = Read(file, name);
                // Text assets are never cached, so each load of a text file gives a new TextAsset,
                // whereas Unity hands back the same loaded object for repeated loads of a path.
                if (!(asset is TextAsset)) cache[file] = asset;
                if (asset == null) continue;
                if (systemTypeInstance == typeof(Sprite) && asset is Texture2D tex)
                    return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                if (typeof(Component).IsAssignableFrom(systemTypeInstance) && asset is GameObject go) return go.GetComponent(systemTypeInstance);
                if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        static Object Read(string file, string name)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (textExtensions.Contains(ext)) return new TextAsset(File.ReadAllText(file)) { name = name };
            if (ext == ".png")
            {
                byte[] b = File.ReadAllBytes(file);
                // Only the image size is taken from the PNG header and no pixel data is loaded,
                // unlike Unity, which decodes the image.
                return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]) { name = name };
            }
            if (ext != ".prefab") return null;
            var go = new GameObject(name, false);
            go.AddComponent<Transform>();
            foreach (string line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(line)).FirstOrDefault(t => t != null);
                if (type == null) Debug.LogWarning("The referenced script (" + line + ") on prefab " + file + " is missing!");
                else if (type != typeof(Transform)) go.AddComponent(type);
            }
            return go;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string file;

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                // Prefs live in a tab-separated file in the working directory and reach it only
                // through Save, whereas Unity keeps them in platform storage and also saves them
                // on quit.
                file = Path.GetFullPath("unity.playerprefs");
                if (File.Exists(file))
                    foreach (string[] p in File.ReadAllLines(file).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                    {
                        string v = Unescape(p[2]);
                        prefs[Unescape(p[0])] = p[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return prefs;
            }
        }

        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { object v; return Prefs.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { object v; return Prefs.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); }
        public static void DeleteAll() { Prefs.Clear(); }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (KeyValuePair<string, object> p in Prefs)
            {
                sb.Append(Escape(p.Key)).Append(p.Value is int ? "\ti\t" : "\ts\t").Append(Escape(Convert.ToString(p.Value, CultureInfo.InvariantCulture))).Append('\n');
            }
            File.WriteAllText(file, sb.ToString());
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
