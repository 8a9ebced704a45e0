// Stand-in for UnityEngine.Random: Unity's global, seedable random numbers, backed by one System.Random.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int lastSeed = Environment.TickCount;
		static System.Random rng = new System.Random(lastSeed);
		static int draws;

		public static void InitState(int seed)
		{
			lastSeed = seed;
			rng = new System.Random(seed);
			draws = 0;
		}

		// Unity's getter reads the generator's current state, so it changes as numbers are drawn;
		// here it is the seed last set, moved on by the count of draws since.
		public static int seed
		{
			get => unchecked(lastSeed + draws * 1812433253);
			set => InitState(value);
		}

		// In [0, 1], both ends included.
		public static float value
		{
			get
			{
				draws++;
				return rng.Next(0, 16777217) / 16777216f;
			}
		}

		public static float Range(float min, float max) => min + (max - min) * value;

		// max is excluded; when max < min the result lies in (max, min]; when equal, min.
		public static int Range(int min, int max)
		{
			if (min == max)
				return min;
			draws++;
			long span = Math.Abs((long)max - min);
			long step = rng.NextInt64(span);
			return (int)(min < max ? min + step : min - step);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = value * 2f * Mathf.PI;
				float radius = Mathf.Sqrt(value);
				return new Vector2(radius * Mathf.Cos(angle), radius * Mathf.Sin(angle));
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
					if (Vector3.Dot(p, p) <= 1f)
						return p;
				}
			}
		}
	}
}
