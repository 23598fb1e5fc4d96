// Stand-in for UnityEngine.Random (Unity engine): working seeded random numbers (seed 0, so runs repeat).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random(0);

        /// <summary>Float between min and max, both included.</summary>
        public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }

        /// <summary>Int in [min, max); with min greater than max the result lies in (max, min].</summary>
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return min + rng.Next(max - min);
            return min - rng.Next(min - max);
        }
    }
}
