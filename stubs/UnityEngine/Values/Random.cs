// Stand-in for the Unity engine (UnityEngine.Random): Range on System.Random (int: max exclusive, float: max inclusive).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rnd = new System.Random();

		public static void InitState(int seed) { rnd = new System.Random(seed); }

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive) return minInclusive;
			if (minInclusive < maxExclusive) return rnd.Next(minInclusive, maxExclusive);
			return maxExclusive + 1 + rnd.Next(0, minInclusive - maxExclusive);
		}

		public static float Range(float minInclusive, float maxInclusive)
		{
			const int steps = 1 << 24;
			float t = rnd.Next(0, steps + 1) / (float)steps;
			return minInclusive + (maxInclusive - minInclusive) * t;
		}
	}
}
