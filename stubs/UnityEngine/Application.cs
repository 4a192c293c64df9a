// Stands in for UnityEngine.Application: data folders from environment variables, the game's version,
// level loading through Engine, Quit, and a blank screenshot file.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine {
    public static class Application {
        internal static string loadedLevelNameInternal = "";

        // Folder for saved data: $UNITY_PERSISTENT_DATA_PATH, else "persistent" beside the program (created if missing).
        public static string persistentDataPath {
            get { return Folder("UNITY_PERSISTENT_DATA_PATH", "persistent"); }
        }

        // The game's data folder: $UNITY_DATA_PATH, else "Data" beside the program (created if missing).
        public static string dataPath {
            get { return Folder("UNITY_DATA_PATH", "Data"); }
        }

        static string Folder(string envVar, string fallback) {
            string path = Environment.GetEnvironmentVariable(envVar);
            if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, fallback);
            path = Path.GetFullPath(path).TrimEnd('/', '\\');
            Directory.CreateDirectory(path);
            return path;
        }

        // The version of the assembly named "Game" if it is loaded, else of the entry assembly.
        public static string version {
            get {
                Assembly game = null;
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
                    if (a.GetName().Name == "Game") { game = a; break; }
                }
                game = game ?? Assembly.GetEntryAssembly();
                if (game == null) return "1.0";
                var info = game.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
                if (info != null && !string.IsNullOrEmpty(info.InformationalVersion)) {
                    string v = info.InformationalVersion;
                    int plus = v.IndexOf('+');
                    return plus >= 0 ? v.Substring(0, plus) : v;
                }
                return game.GetName().Version?.ToString() ?? "1.0";
            }
        }

        public static string loadedLevelName { get { return loadedLevelNameInternal; } }

        // Destroys every object not kept by DontDestroyOnLoad and builds the registered scene (end of frame).
        public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }

        // Builds the registered scene beside the objects already there (end of frame).
        public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }

        public static void Quit() {
            PlayerPrefs.Save();
            Engine.quitRequested = true;
        }

        // There is no renderer: writes a blank 1x1 PNG so that the file exists.
        public static void CaptureScreenshot(string filename, int superSize) {
            try {
                File.WriteAllBytes(filename, Convert.FromBase64String(
                    "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="));
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }

        public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }

        internal static void ResetState() { loadedLevelNameInternal = ""; }
    }
}
