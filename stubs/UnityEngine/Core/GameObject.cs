// Stand-in for the Unity engine (UnityEngine.GameObject): components, activation, tags, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal RectTransform tr;
		internal bool selfActive = true;
		internal SceneData sceneData;   // meaningful on roots
		internal bool isAsset, blank;
		string tagName = "Untagged";

		public GameObject(string name, params Type[] components)
		{
			Init(name, false);
			foreach (Type t in components) AddComponent(t);
		}
		GameObject(string name, bool asset) { Init(name, asset); }

		void Init(string name, bool asset)
		{
			objName = name ?? "";
			isAsset = asset;
			tr = new RectTransform { go = this };
			comps.Add(tr);
			if (!asset) { sceneData = Scenes.ActiveData; Engine.objects.Add(this); }
		}

		// Objects made by the engine itself (scenes, prefabs, blank placeholders, copies).
		internal static GameObject Create(string name, bool asset, bool blank, Transform parent)
		{
			var go = new GameObject(name, asset) { blank = blank };
			if (parent != null) go.tr.AttachRaw(parent);
			return go;
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return selfActive; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset) return false;
				for (Transform t = tr; t != null; t = t.parentT) if (!t.go.selfActive) return false;
				return true;
			}
		}
		/// <summary>
		/// Any string is accepted here, and null becomes "Untagged"; Unity throws when a tag is not
		/// defined in its tag list.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
		public bool CompareTag(string tag) { return tagName == tag; }
		public Scene scene { get { return new Scene(isAsset ? null : tr.root.go.sceneData); } }

		public void SetActive(bool value)
		{
			if (selfActive == value || destroyed) return;
			bool was = activeInHierarchy;
			selfActive = value;
			Engine.ActivationChanged(this, was);
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return tr;
			Component c = AddRaw(type);
			if (c is MonoBehaviour mb) Engine.Added(mb);
			return c;
		}

		internal Component AddRaw(Type type, bool require = true)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return tr;
			if (require) foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponentRaw(r.type) == null) AddComponent(r.type);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			return c;
		}

		internal Component GetComponentRaw(Type type)
		{
			foreach (Component c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		internal Component GetComponent(Type type)
		{
			Component c = GetComponentRaw(type);
			if (c == null && blank && !destroyed) c = Blank.AddMissing(this, type);
			return c;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			foreach (GameObject g in tr.Walk(includeInactive))
				foreach (Component c in g.comps) if (!c.destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = tr; t != null; t = t.parentT)
				if (t.go.GetComponentRaw(typeof(T)) is Component c) return (T)(object)c;
			return default;
		}

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			bool any = false;
			foreach (Component c in comps.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.destroyed) continue;
				MethodInfo m = Engine.FindMethod(c.GetType(), methodName, value != null ? 1 : -1);
				if (m == null) continue;
				any = true;
				object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
				Engine.Call(mb, m, args);
			}
			if (!any) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- find ----
		// The game finds objects by a plain name, never by a path.
		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.objects) if (!g.destroyed && g.objName == name && g.activeInHierarchy) return g;
			return null;
		}
		/// <summary>
		/// For a tag that is not defined, this stub gives null, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Engine.objects) if (!g.destroyed && g.tagName == tag && g.activeInHierarchy) return g;
			return null;
		}
	}
}
