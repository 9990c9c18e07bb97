// Stand-in for the Unity engine (UnityEngine): 2D colliders and Physics2D; no simulation, a point query finds the colliders whose shape holds the point.
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		internal abstract bool Holds(Vector2 localPoint);
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = new Vector2[0];

		internal override bool Holds(Vector2 p)
		{
			bool inside = false;
			var pts = points;
			for (int i = 0, j = pts.Length - 1; i < pts.Length; j = i++)
				if ((pts[i].y > p.y) != (pts[j].y > p.y) && p.x < (pts[j].x - pts[i].x) * (p.y - pts[i].y) / (pts[j].y - pts[i].y) + pts[i].x)
					inside = !inside;
			return inside;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal override bool Holds(Vector2 p) { return p.sqrMagnitude <= radius * radius; }
	}

	public class EdgeCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
		internal override bool Holds(Vector2 p) { return false; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Transform transform { get { return collider ? collider.transform : null; } }
	}

	public static class Physics2D
	{
		// Only the point form is called (a zero direction): the hits are the enabled colliders holding the point.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
		{
			var hits = new List<RaycastHit2D>();
			foreach (var c in Object.FindObjectsOfType<Collider2D>())
			{
				if (!c.enabled) continue;
				Vector3 local = c.transform.InverseTransformPoint(new Vector3(origin.x, origin.y, c.transform.position.z));
				if (c.Holds(new Vector2(local.x, local.y))) hits.Add(new RaycastHit2D { collider = c });
			}
			return hits.ToArray();
		}
	}
}
