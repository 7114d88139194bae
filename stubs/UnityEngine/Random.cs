// Stand-in for UnityEngine.Random (Unity engine, not rebuilt): a seedable pseudo-random source.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_random = new System.Random();

        // A float in [0, 1], both ends included.
        public static float value
        {
            get { return (float)(s_random.Next(0, 16777217) / 16777216.0); }
        }

        // min inclusive, max inclusive for floats.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min inclusive, max exclusive for ints (max when max <= min).
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return s_random.Next(min, max);
        }
    }
}
