// Stand-in for Unity's UnityEngine.Random: a seedable xorshift128 generator (int Range excludes the top, float Range includes it).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static uint s0, s1, s2, s3;
        static int lastSeed;
        static readonly object gate = new object();

        static Random() { InitState(Environment.TickCount); }

        public static void InitState(int seed)
        {
            lock (gate)
            {
                lastSeed = seed;
                s0 = (uint)seed;
                s1 = s0 * 1812433253u + 1u;
                s2 = s1 * 1812433253u + 1u;
                s3 = s2 * 1812433253u + 1u;
            }
        }

        /// The seed last given to InitState (or set here).
        public static int seed
        {
            get => lastSeed;
            set => InitState(value);
        }

        static uint Next()
        {
            lock (gate)
            {
                uint t = s0 ^ (s0 << 11);
                s0 = s1; s1 = s2; s2 = s3;
                s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
                return s3;
            }
        }

        /// A float in [0, 1], both ends included.
        public static float value => (Next() & 0x7FFFFFu) / (float)0x7FFFFF;

        /// A float in [min, max], both ends included.
        public static float Range(float min, float max)
        {
            float r = min + (max - min) * value;
            return min <= max ? Mathf.Clamp(r, min, max) : Mathf.Clamp(r, max, min);
        }

        /// An int in [min, max): the top is excluded; for max < min the result lies in (max, min].
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return (int)(min + (long)(Next() % (uint)((long)max - min)));
            return (int)(min - (long)(Next() % (uint)((long)min - max)));
        }
    }
}
