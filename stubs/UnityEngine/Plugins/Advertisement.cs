// Stand-in for Unity Ads' Advertisement class (UnityEngine.Advertisements): records the initialisation, shows no ads.
namespace UnityEngine.Advertisements {
    public static class Advertisement {
        public static bool isInitialized { get; private set; }
        public static string gameId;
        public static bool testMode;
        // How often the game called Initialize (the game should initialise once).
        public static int initializeCalls;

        public static void Initialize(string gameId, bool testMode) {
            initializeCalls++;
            Advertisement.gameId = gameId;
            Advertisement.testMode = testMode;
            isInitialized = true;
            Debug.Log("Ads initialised (Advertisement.Initialize call " + initializeCalls + ")");
        }
    }
}
