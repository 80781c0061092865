// Stand-in for UnityEngine's Random (engine not available here): one generator, seeded from GAME_SEED when set.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Unity's static random source. The float Range includes both ends; the int Range excludes max.
    /// </summary>
    public static class Random
    {
        private static System.Random _rng = Create();

        /// <summary>
        /// Re-reads the GAME_SEED setting and starts a new sequence (from the clock when it is unset).
        /// </summary>
        public static void Reseed()
        {
            _rng = Create();
        }

        private static System.Random Create()
        {
            int seed;
            string text = Environment.GetEnvironmentVariable("GAME_SEED");
            if (!string.IsNullOrEmpty(text) && int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out seed))
            {
                return new System.Random(seed);
            }
            return new System.Random();
        }

        /// <summary>
        /// A float in [0, 1], both ends included.
        /// </summary>
        public static float value
        {
            get { return _rng.Next(0x1000001) / (float)0x1000000; }
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            return min < max ? min + _rng.Next(max - min) : min - _rng.Next(min - max);
        }
    }
}
