// Stands in for UnityEngine.Resources: text assets read from the Resources folder beside the program,
// else objects the host registered under a path (prefabs).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
    public static class Resources {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, TextAsset> textCache = new Dictionary<string, TextAsset>();
        static readonly string[] extensions = { ".xml", ".txt", "" };

        // Makes obj loadable under path; a GameObject becomes an asset (a prefab outside the scene).
        public static void Register(string path, Object obj) {
            registered[path] = obj;
            if (obj is GameObject go) Engine.MarkAsset(go);
        }

        public static Object Load(string path) {
            if (textCache.TryGetValue(path, out TextAsset cached)) return cached;
            string baseDir = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string ext in extensions) {
                string file = Path.Combine(baseDir, path + ext);
                if (File.Exists(file)) {
                    TextAsset asset = new TextAsset(File.ReadAllText(file));
                    asset.m_name = Path.GetFileName(path);
                    textCache[path] = asset;
                    return asset;
                }
            }
            return registered.TryGetValue(path, out Object obj) && obj ? obj : null;
        }

        public static Object Load(string path, Type systemTypeInstance) {
            Object o = Load(path);
            return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }
}
