// Stand-in for the Unity engine (UnityEngine.Object): identity, Unity's null semantics, Instantiate, Destroy and Find*.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		readonly int id = ++lastId;
		internal string objName = "";
		internal bool destroyed;

		public string name
		{
			get { return this is Component c ? (c.go != null ? c.go.objName : "") : objName; }
			set { if (this is Component c) { if (c.go != null) c.go.objName = value ?? ""; } else objName = value ?? ""; }
		}

		internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		// ---- Instantiate ----
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent); }

		// ---- Destroy ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.destroyQueue.Add((obj, Time.timeD + Math.Max(0f, t)));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.go;
			if (IsNull(go) || go.isAsset) return;
			if (go.tr.parentT != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
			go.sceneData = Scenes.DontDestroy;
		}

		// ---- Find ----
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (T o in Engine.FindAll<T>(false)) return o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return new List<T>(Engine.FindAll<T>(false)).ToArray(); }
	}
}
