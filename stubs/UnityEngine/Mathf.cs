// Stand-in for the engine's UnityEngine.Mathf: float maths.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		/// <summary>Rounds to the nearest whole number, halves to even, as the engine does.</summary>
		public static float Round(float f) => (float)Math.Round(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
		public static int Max(int a, int b) => Math.Max(a, b);
		public static float Max(float a, float b) => Math.Max(a, b);
		public static int Min(int a, int b) => Math.Min(a, b);
		public static float Min(float a, float b) => Math.Min(a, b);
		public static int Abs(int value) => Math.Abs(value);
		public static float Abs(float value) => Math.Abs(value);
		/// <summary>Rounds to the nearest whole number, halves to even, as the engine does.</summary>
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		/// <summary>Where value lies between a and b, from 0 to 1.</summary>
		public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;
	}
}
