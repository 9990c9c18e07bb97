// Stand-in for the Unity engine (UnityEngine.Color, Color32): colours as float RGBA.
using System;

namespace UnityEngine
{
	public struct Color : IEquatable<Color>
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white => new Color(1, 1, 1, 1);
		public static Color red => new Color(1, 0, 0, 1);
		public static Color green => new Color(0, 1, 0, 1);
		public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);

		public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);

		public bool Equals(Color o) => r.Equals(o.r) && g.Equals(o.g) && b.Equals(o.b) && a.Equals(o.a);
		public override bool Equals(object o) => o is Color c && Equals(c);
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	// Only named as the element type of a Spine buffer the game declares.
	public struct Color32 { }
}
