// Stand-in for the Unity engine (UnityEngine.Transform, RectTransform): the hierarchy, local/world placement and UI rects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lp = Vector3.zero, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;

		internal Transform() { }

		// ---- hierarchy ----
		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT || go.destroyed) return;
			for (Transform t = p; t != null; t = t.parentT) if (t == this) { Debug.LogError("Cannot parent a transform to its own child."); return; }
			Vector3 wp = position, wsc = lossyScale; Quaternion wr = rotation;
			bool was = go.activeInHierarchy;
			SceneData scene = root.go.sceneData;
			if (parentT != null) parentT.children.Remove(this);
			parentT = null;
			if (p != null) { parentT = p; p.children.Add(this); }
			else go.sceneData = scene;
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 ps = parentT != null ? parentT.lossyScale : Vector3.one;
				ls = new Vector3(Div(wsc.x, ps.x), Div(wsc.y, ps.y), Div(wsc.z, ps.z));
			}
			Engine.ActivationChanged(go, was);
		}
		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		internal void AttachRaw(Transform p) { parentT = p; p.children.Add(this); }

		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index)
		{
			if (index < 0 || index >= children.Count) throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
			return children[index];
		}
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform hit = null;
				foreach (Transform c in t.children) if (c.go.objName == part) { hit = c; break; }
				if (hit == null) return null;
				t = hit;
			}
			return t;
		}

		public int GetSiblingIndex() { return parentT != null ? parentT.children.IndexOf(this) : Engine.RootIndex(go); }
		public void SetSiblingIndex(int index)
		{
			// A root transform keeps its place here, whereas Unity also reorders root objects
			// within their scene.
			if (parentT == null) return;
			List<Transform> l = parentT.children;
			l.Remove(this);
			l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		// Depth-first walk over this object and its descendants (only self-active ones unless includeInactive).
		internal IEnumerable<GameObject> Walk(bool includeInactive, bool rootAlways = false)
		{
			if (go.destroyed || (!includeInactive && !rootAlways && !go.selfActive)) yield break;
			yield return go;
			foreach (Transform c in children.ToArray())
				foreach (GameObject g in c.Walk(includeInactive)) yield return g;
		}

		// ---- placement ----
		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentT != null ? parentT.TransformPoint(lp) : lp; }
			set { lp = parentT != null ? parentT.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation
		{
			get { return parentT != null ? parentT.rotation * lr : lr; }
			set { lr = parentT != null ? Quaternion.Inverse(parentT.rotation) * value : value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		internal Vector3 lossyScale
		{
			get
			{
				if (parentT == null) return ls;
				Vector3 p = parentT.lossyScale;
				return new Vector3(p.x * ls.x, p.y * ls.y, p.z * ls.z);
			}
		}
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = lp + lr * new Vector3(p.x * ls.x, p.y * ls.y, p.z * ls.z);
			return parentT != null ? parentT.TransformPoint(q) : q;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = Quaternion.Inverse(lr) * ((parentT != null ? parentT.InverseTransformPoint(p) : p) - lp);
			return new Vector3(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
		}
		public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }
		public Vector3 InverseTransformVector(Vector3 v) { return InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero); }
		public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }
		public void Rotate(Vector3 eulers) { lr = lr * Quaternion.Euler(eulers); }

		// Copy of the local placement (used by Instantiate).
		internal virtual void CopyFrom(Transform o) { lp = o.lp; lr = o.lr; ls = o.ls; }
	}

	// Anchors and pivot stay at the centre (nothing the game runs moves them).
	public sealed class RectTransform : Transform
	{
		Vector2 size = new Vector2(100f, 100f);

		internal RectTransform() { }
		public Vector2 pivot { get { return new Vector2(0.5f, 0.5f); } }
		public Vector2 sizeDelta { get { return size; } set { size = value; } }
		public Rect rect { get { return new Rect(-0.5f * size.x, -0.5f * size.y, size.x, size.y); } }

		internal override void CopyFrom(Transform o)
		{
			base.CopyFrom(o);
			if (o is RectTransform r) size = r.size;
		}
	}
}
