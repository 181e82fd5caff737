// Stand-in for the Unity engine's Random (UnityEngine): seedable random numbers backed by one System.Random.
namespace UnityEngine {
    public static class Random {
        private static System.Random s_Rng = new System.Random(0);

        public static void InitState(int seed) {
            s_Rng = new System.Random(seed);
        }

        // A number in [0, 1], both ends included.
        public static float value {
            get { return (float)(s_Rng.Next(0, int.MaxValue) / (double)(int.MaxValue - 1)); }
        }

        // min inclusive, max inclusive.
        public static float Range(float min, float max) {
            return min + (max - min) * value;
        }

        // min inclusive, max exclusive; min when both are equal.
        public static int Range(int min, int max) {
            if (max > min) {
                return s_Rng.Next(min, max);
            }
            if (max == min) {
                return min;
            }
            return s_Rng.Next(max + 1, min + 1);
        }

    }
}
