// Stand-in for UnityEngine.Random: an xorshift128 stream that InitState restarts, so the draws
// that follow a seed repeat. Before any InitState the stream starts from seed 0.
namespace UnityEngine
{
    public static class Random
    {
        static uint s0, s1, s2, s3;
        static int lastSeed;

        static Random()
        {
            InitState(0);
        }

        public static void InitState(int seed)
        {
            lastSeed = seed;
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        /// <summary>
        /// The seed last given to InitState.
        /// </summary>
        public static int seed
        {
            get { return lastSeed; }
        }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        /// <summary>
        /// min inclusive, max exclusive; min when they are equal. With max below min the range
        /// runs the other way, as Unity's does: a value in (max, min].
        /// </summary>
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return (int)(min + Next() % (long)((long)max - min));
            }
            if (min > max)
            {
                return (int)(min - Next() % (long)((long)min - max));
            }
            return min;
        }

        /// <summary>
        /// Both ends included.
        /// </summary>
        public static float Range(float min, float max)
        {
            float t = (Next() & 0x007FFFFF) * (1f / 8388607f);
            return min + (max - min) * t;
        }
    }
}
