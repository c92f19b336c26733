// Stand-in for UnityEngine.Random (Unity engine): random numbers over a System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		// 0..1 inclusive.
		public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }

		// Float range: min..max inclusive.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// Int range: min inclusive, max exclusive (min when max <= min).
		public static int Range(int min, int max)
		{
			if (max <= min)
				return min;
			return rng.Next(min, max);
		}
	}
}
