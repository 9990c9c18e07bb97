// Stand-in for the Unity engine (UnityEngine.Rect, Bounds, LayerMask): plain geometry values.
namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Vector3 extents => size * 0.5f;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
		public bool Contains(Vector3 p)
		{
			Vector3 lo = min, hi = max;
			return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
		}
	}

	// Only the type of a serialized field the game never reads.
	public struct LayerMask { }
}
