// Stands in for UnityEngine.PlayerPrefs: key/value settings kept in memory and written by Save() to
// PlayerPrefs.xml under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine {
    /// <summary>
    /// Values are kept in a dictionary read from the XML file on first use, and that first use also
    /// hooks a save at process exit. Getters return the default when a key is missing or holds
    /// another type. Save writes each entry with an int, float or string tag, and Reload reads
    /// those tags back.
    /// </summary>
    public static class PlayerPrefs {
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml"); } }

        static bool exitHooked;

        static Dictionary<string, object> Values {
            get {
                if (values == null) Reload();
                if (!exitHooked) {
                    // Unity writes the preferences when the player exits.
                    exitHooked = true;
                    AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Save(); } catch (Exception) { } };
                }
                return values;
            }
        }

        // Drops what is in memory and reads the file again.
        internal static void Reload() {
            values = new Dictionary<string, object>();
            try {
                string path = FilePath;
                if (!File.Exists(path)) return;
                foreach (XElement e in XDocument.Load(path).Root.Elements("pref")) {
                    string key = (string)e.Attribute("key"), type = (string)e.Attribute("type"), v = e.Value;
                    if (type == "int") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
                    else if (type == "float") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
                    else values[key] = v;
                }
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }

        public static void Save() {
            if (values == null) return;
            XElement root = new XElement("prefs");
            foreach (var kv in values) {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                string v = kv.Value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : (string)kv.Value;
                root.Add(new XElement("pref", new XAttribute("key", kv.Key), new XAttribute("type", type), v));
            }
            new XDocument(root).Save(FilePath);
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) {
            return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
    }
}
