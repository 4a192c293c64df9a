// Stands in for the Unity editor's and player's settings: what the host reads from its arguments and environment.
using System;
using System.Globalization;

/// <summary>
/// The host's settings, from arguments first, then environment variables, then defaults.
/// Options: --offline (GAME_NETWORKING=0), --editor (GAME_EDITOR=1), --fake-battle-logs
/// (GAME_FAKE_BATTLE_LOGS=1), --server URL (GAME_SERVER_URL), --pinkerton URL (PINKERTON_URL),
/// --data DIR (UNITY_PERSISTENT_DATA_PATH), --seconds N, --timeout N, --test NAME.
/// </summary>
public class HostSettings {
    // The server stand-in's address of the README; the host never falls back to the address in the code.
    public const string DefaultServerUrl = "http://127.0.0.1:5123";

    public bool networking = true;
    public bool editor;
    public bool fakeBattleLogs;
    public string serverUrl = DefaultServerUrl;
    public string pinkertonUrl;
    public string dataPath;
    public float seconds;          // 0: run until Application.Quit
    public float testTimeout = 120f;
    public string test;
    public bool help;

    public static HostSettings Parse(string[] args) {
        HostSettings s = new HostSettings();
        s.networking = Env("GAME_NETWORKING") != "0" && Env("GAME_NETWORKING") != "false";
        s.editor = IsTrue(Env("GAME_EDITOR"));
        s.fakeBattleLogs = IsTrue(Env("GAME_FAKE_BATTLE_LOGS"));
        s.serverUrl = Env("GAME_SERVER_URL") ?? DefaultServerUrl;
        s.pinkertonUrl = Env("PINKERTON_URL");
        s.dataPath = Env("UNITY_PERSISTENT_DATA_PATH");

        for (int i = 0; i < args.Length; i++) {
            string a = args[i];
            switch (a) {
                case "--offline": s.networking = false; break;
                case "--online": s.networking = true; break;
                case "--editor": s.editor = true; break;
                case "--fake-battle-logs": s.fakeBattleLogs = true; break;
                case "--server": s.serverUrl = Next(args, ref i); break;
                case "--pinkerton": s.pinkertonUrl = Next(args, ref i); break;
                case "--data": s.dataPath = Next(args, ref i); break;
                case "--seconds": s.seconds = float.Parse(Next(args, ref i), CultureInfo.InvariantCulture); break;
                case "--timeout": s.testTimeout = float.Parse(Next(args, ref i), CultureInfo.InvariantCulture); break;
                case "--test": s.test = Next(args, ref i); break;
                case "-h":
                case "--help": s.help = true; break;
                default: throw new ArgumentException("unknown option: " + a);
            }
        }
        s.serverUrl = s.serverUrl.TrimEnd('/');
        if (string.IsNullOrEmpty(s.pinkertonUrl)) {
            // The server stand-in also collects the analytics events.
            s.pinkertonUrl = s.serverUrl;
        }
        return s;
    }

    /// <summary>
    /// Hands the settings to the game: its editor settings, the server and collector addresses,
    /// and the data folder the engine stand-in reads.
    /// </summary>
    public void Apply() {
        GameEditorSettings.NETWORKING_ENABLED = networking;
        GameEditorSettings.IS_EDITOR = editor;
        GameEditorSettings.generateFakeBattleLogs = fakeBattleLogs;

        Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl);
        Environment.SetEnvironmentVariable("PINKERTON_URL", pinkertonUrl);
        MessageQueue.serverUrl = serverUrl;
        PinkertonLogging.collectorUrl = pinkertonUrl;

        if (!string.IsNullOrEmpty(dataPath)) {
            System.IO.Directory.CreateDirectory(dataPath);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", System.IO.Path.GetFullPath(dataPath));
        }
    }

    public const string Usage =
        "usage: dotnet run --project host [-- options]\n" +
        "  --offline            networking off (env GAME_NETWORKING=0)\n" +
        "  --editor             editor mode: the tutorial is skipped (env GAME_EDITOR=1)\n" +
        "  --fake-battle-logs   offline: fill the battle log with fake entries (env GAME_FAKE_BATTLE_LOGS=1)\n" +
        "  --server URL         game server address (env GAME_SERVER_URL, default " + DefaultServerUrl + ")\n" +
        "  --pinkerton URL      analytics collector address (env PINKERTON_URL, default: the server)\n" +
        "  --data DIR           data folder: PlayerPrefs, clientConfig.xml, saves (env UNITY_PERSISTENT_DATA_PATH)\n" +
        "  --seconds N          stop after N game seconds\n" +
        "  --test NAME          run the integration test TestRegister or TestTutorial; exit 0 on pass, 1 otherwise\n" +
        "  --timeout N          game seconds a test may take (default 120)\n";

    static string Env(string name) {
        string v = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(v) ? null : v;
    }

    static bool IsTrue(string v) {
        return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase);
    }

    static string Next(string[] args, ref int i) {
        if (i + 1 >= args.Length) {
            throw new ArgumentException(args[i] + " needs a value");
        }
        return args[++i];
    }
}
