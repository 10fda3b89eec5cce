// Stand-in for UnityEngine.Random: a seeded xorshift128 generator, so runs repeat exactly.
using System;

namespace UnityEngine
{
	public sealed partial class Random
	{
		static int seedValue;
		static uint s0, s1, s2, s3;
		static Random() { seed = 0; }

		public static int seed
		{
			get { return seedValue; }
			set
			{
				seedValue = value;
				s0 = (uint)value;
				s1 = s0 * 1812433253u + 1;
				s2 = s1 * 1812433253u + 1;
				s3 = s2 * 1812433253u + 1;
			}
		}
		static uint Next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			return s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
		}
		/// <summary>A float in [0, 1], both ends included.</summary>
		static float Value() { return (Next() & 0x7FFFFF) / 8388607f; }

		/// <summary>min and max both included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * Value(); }
		/// <summary>min included, max excluded (from max up to min when max is the smaller).</summary>
		public static int Range(int min, int max)
		{
			if (max > min) return min + (int)(Next() % (uint)(max - min));
			if (max < min) return min - (int)(Next() % (uint)(min - max));
			return min;
		}
		/// <summary>A uniformly random rotation.</summary>
		public static Quaternion rotation
		{
			get
			{
				double u1 = Value(), u2 = Value() * 2 * Math.PI, u3 = Value() * 2 * Math.PI;
				double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
				return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
			}
		}
	}
}
