// Stand-in for Unity's Mathf and Random: float maths, and random rolls from a seedable generator
// (Random.InitState makes rolls repeatable).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Float maths helpers.
	/// </summary>
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		public static float Min(float a, float b)
		{
			return a < b ? a : b;
		}

		public static int Min(int a, int b)
		{
			return a < b ? a : b;
		}

		public static float Max(float a, float b)
		{
			return a > b ? a : b;
		}

		public static int Max(int a, int b)
		{
			return a > b ? a : b;
		}

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static int Clamp(int value, int min, int max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static float Clamp01(float value)
		{
			return Clamp(value, 0f, 1f);
		}

		public static float Floor(float f)
		{
			return (float)Math.Floor(f);
		}

		public static int FloorToInt(float f)
		{
			return (int)Math.Floor(f);
		}

		public static float Ceil(float f)
		{
			return (float)Math.Ceiling(f);
		}

		public static int CeilToInt(float f)
		{
			return (int)Math.Ceiling(f);
		}

		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}

		public static float Cos(float f)
		{
			return (float)Math.Cos(f);
		}

		public static float Atan2(float y, float x)
		{
			return (float)Math.Atan2(y, x);
		}

		public static float Sqrt(float f)
		{
			return (float)Math.Sqrt(f);
		}

		public static float Pow(float f, float p)
		{
			return (float)Math.Pow(f, p);
		}
	}

	/// <summary>
	/// Random rolls.
	/// </summary>
	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState(int seed)
		{
			// This seed gives a repeatable sequence, but not the numbers Unity's own generator
			// gives for the same seed, since System.Random draws differently.
			generator = new System.Random(seed);
		}

		/// A float in [0, 1].
		public static float value
		{
			get { return (float)(generator.Next(0, 0x1000001) / (double)0x1000000); }
		}

		/// min inclusive, max exclusive; min when the range is empty.
		public static int Range(int min, int max)
		{
			return max > min ? generator.Next(min, max) : min;
		}

		/// Both ends inclusive.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}
}
