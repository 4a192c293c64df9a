// Stands in for UnityEngine.Time: game time driven by the Engine loop (scaled and unscaled, fixed step 0.02 s).
namespace UnityEngine {
    public static class Time {
        static float s_timeScale = 1f;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }

        // Seconds the loop has run, unscaled (deterministic when the loop is stepped fast).
        public static float realtimeSinceStartup { get { return unscaledTime; } }

        public static float timeScale {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }

        internal static void ResetAll() {
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0f;
            frameCount = 0;
            s_timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
