// Stand-in for the Unity engine (UnityEngine.Mathf): float maths helpers.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public const float Epsilon = float.Epsilon;

		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Atan(float f) => (float)Math.Atan(f);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Abs(float f) => Math.Abs(f);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		// Unity rounds halves to even
		public static float Round(float f) => (float)Math.Round(f, MidpointRounding.ToEven);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);

		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	}
}
