// Plain stand-in of the Unity engine's Random: the members the game's scripts use, with real (pseudo-random) results from System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random s_Random = new System.Random();
        private static readonly object s_Lock = new object();

        /// <summary>A random number from 0 to 1, both included.</summary>
        public static float value
        {
            get
            {
                lock (s_Lock)
                {
                    return s_Random.Next(0, 16777217) / 16777216f;
                }
            }
        }

        /// <summary>A random float from min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>
        /// A random int from min (included) to max (excluded); min when the two are equal. When
        /// max is below min, a number above max up to min is returned.
        /// </summary>
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            lock (s_Lock)
            {
                if (min < max)
                {
                    return (int)(min + (long)(s_Random.NextDouble() * ((long)max - min)));
                }
                return (int)(max + 1 + (long)(s_Random.NextDouble() * ((long)min - max)));
            }
        }
    }
}
