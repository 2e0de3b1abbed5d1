// Stand-in for Unity's Random: Range over ints (max excluded) and floats (both ends included), from one generator per run.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            return minInclusive < maxExclusive ? (int)rng.NextInt64(minInclusive, maxExclusive) : (int)rng.NextInt64(maxExclusive + 1L, minInclusive + 1L);
        }

        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * (rng.Next(0x1000001) / (float)0x1000000);
    }
}
