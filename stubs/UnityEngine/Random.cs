// Stands in for UnityEngine.Random: pseudo-random numbers (seedable with InitState for repeatable runs).
namespace UnityEngine {
    public static class Random {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        public static float value { get { return (float)rng.NextDouble(); } }

        // A float in [min, max] inclusive.
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }

        // An int in [min, max) (max exclusive), as in Unity.
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

        public static Vector2 insideUnitCircle {
            get {
                double a = rng.NextDouble() * 2 * System.Math.PI, r = System.Math.Sqrt(rng.NextDouble());
                return new Vector2((float)(r * System.Math.Cos(a)), (float)(r * System.Math.Sin(a)));
            }
        }
    }
}
