// Stands in for UnityEngine.Random: pseudo-random numbers .
namespace UnityEngine {
    public static class Random {
        static readonly System.Random rng = new System.Random();

        public static float value { get { return (float)rng.NextDouble(); } }

        // A float in [min, max] inclusive.
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }

        // An int in [min, max) (max exclusive), as in Unity.
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }
}
