// Stand-in for the Unity engine (UnityEngine.Rect, Bounds, LayerMask): plain geometry values.
using System;

namespace UnityEngine
{
	public struct Rect : IEquatable<Rect>
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }

		public static bool operator ==(Rect a, Rect b) => a.Equals(b);
		public static bool operator !=(Rect a, Rect b) => !a.Equals(b);
		public bool Equals(Rect o) => x.Equals(o.x) && y.Equals(o.y) && width.Equals(o.width) && height.Equals(o.height);
		public override bool Equals(object o) => o is Rect r && Equals(r);
		public override int GetHashCode() => HashCode.Combine(x, y, width, height);
		public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents => size * 0.5f;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
		public bool Contains(Vector3 p)
		{
			Vector3 lo = min, hi = max;
			return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
		}
		public override string ToString() => $"Center: {center}, Extents: {extents}";
	}

	[Serializable]
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}
}
