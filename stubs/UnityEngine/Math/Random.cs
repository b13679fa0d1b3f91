// Stand-in for the Unity engine: Random, one shared pseudo-random generator that InitState reseeds.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random s_Generator = new System.Random();

		public static void InitState(int seed)
		{
			s_Generator = new System.Random(seed);
		}

		/// <summary>A float from 0 to 1, both included.</summary>
		public static float value => (float)s_Generator.NextDouble();

		/// <summary>A float from min to max, both included.</summary>
		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		/// <summary>An int from min (included) to max (excluded); min when they are equal.</summary>
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive)
				return s_Generator.Next(minInclusive, maxExclusive);
			if (minInclusive > maxExclusive)
				return s_Generator.Next(maxExclusive + 1, minInclusive + 1);
			return minInclusive;
		}

		/// <summary>A point inside the circle of radius 1.</summary>
		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f)
						return p;
				}
			}
		}

		/// <summary>A point inside the sphere of radius 1.</summary>
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f)
						return p;
				}
			}
		}
	}
}
