// Stand-in for the Unity engine: Random, a seedable pseudo-random source (hosts and tests seed it with InitState).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int value) { rng = new System.Random(value); }

		// 0..1 inclusive.
		public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }

		// Both ends inclusive.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// Max exclusive (with max < min: from max exclusive up to min); min when min == max.
		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : max < min ? min - rng.Next(0, min - max) : min; }
	}
}
