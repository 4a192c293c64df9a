// Stand-in for the Facebook SDK's FB class and InitDelegate (Facebook.Unity): no network, it only records the calls.
namespace Facebook.Unity {
    public delegate void InitDelegate();

    public static class FB {
        public static bool IsInitialized { get; private set; }
        // How often the game called Init and ActivateApp (the game should initialise once).
        public static int initCalls;
        public static int activateAppCalls;

        // Initialises at once and calls the callback, as the SDK does when its init completes.
        public static void Init(InitDelegate onInitComplete) {
            initCalls++;
            IsInitialized = true;
            UnityEngine.Debug.Log("Facebook initialised (FB.Init call " + initCalls + ")");
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() {
            if (!IsInitialized) {
                UnityEngine.Debug.LogError("FB.ActivateApp called before FB.Init");
                return;
            }
            activateAppCalls++;
        }
    }
}
