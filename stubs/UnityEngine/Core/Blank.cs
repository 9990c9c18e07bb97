// Stand-in for the Unity engine (serialization): blank placeholders for the serialized references a scene or prefab would hold, and Instantiate's copy of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Blank
	{
		const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		static readonly Assembly Here = typeof(Blank).Assembly;

		// ---- what Unity serializes ----
		static bool EngineSide(Type t)
		{
			string ns = t.Namespace ?? "";
			return ns.StartsWith("UnityEngine") || ns.StartsWith("TMPro") || ns.StartsWith("Spine");
		}

		static bool SerializableType(Type t, int depth = 0)
		{
			if (depth > 10) return false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType(), depth + 1);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0], depth + 1);
			if (t.IsValueType) return !t.IsGenericType;
			if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.Assembly == Here && t.IsDefined(typeof(SerializableAttribute), false);
		}

		// Public or [SerializeField] instance fields of a serializable type, declared below Component
		// (engine-side stand-ins also keep their auto-property values).
		internal static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] fs)) return fs;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(F))
				{
					#pragma warning disable SYSLIB0050
					if (f.IsLiteral || f.IsNotSerialized) continue;
#pragma warning restore SYSLIB0050
					bool ser = (f.IsPublic && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField), false)
						|| (EngineSide(t) && f.Name.EndsWith("k__BackingField"));
					if (ser && SerializableType(f.FieldType)) list.Add(f);
				}
			return fieldCache[type] = list.ToArray();
		}

		internal static Type TypeByName(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (typeCache.TryGetValue(name, out Type hit)) return hit;
			Type best = Here.GetType(name);
			if (best == null)
				foreach (Type t in Here.GetTypes())
				{
					if (t.Name != name || !typeof(Component).IsAssignableFrom(t)) continue;
					int rank = t.Namespace == null ? 0 : t.Namespace == "UnityEngine.UI" ? 1 : t.Namespace == "UnityEngine" ? 2 : 3;
					int bestRank = best == null ? 9 : best.Namespace == null ? 0 : best.Namespace == "UnityEngine.UI" ? 1 : best.Namespace == "UnityEngine" ? 2 : 3;
					if (rank < bestRank) best = t;
				}
			return typeCache[name] = best;
		}

		// ---- filling ----
		// Fills the null serialized references of each component; components made on the way are filled too.
		internal static void Fill(List<Component> work)
		{
			for (int i = 0; i < work.Count; i++)
			{
				Component c = work[i];
				if (c == null || c is Transform) continue;
				FillFields(c, c, work, 0);
			}
		}

		// The serialized plain fields of a ScriptableObject or other asset.
		internal static void FillPlain(object o, int depth) { FillFields(o, null, null, depth); }

		static void FillFields(object target, Component owner, List<Component> work, int depth)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				object cur = f.GetValue(target);
				// An array the scene sized (a field initializer) holds an object in each entry.
				if (cur is Array a && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
					for (int i = 0; i < a.Length; i++) if (a.GetValue(i) == null) a.SetValue(Make(f.FieldType.GetElementType(), f.Name + i, owner, work, depth), i);
				if (cur != null) continue;
				object v = Make(f.FieldType, f.Name, owner, work, depth);
				if (v != null) f.SetValue(target, v);
			}
		}

		static object Make(Type t, string name, Component owner, List<Component> work, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Entries(t.GetElementType(), name, owner);
			if (t.IsValueType) return null;
			if (t.IsGenericType) return Activator.CreateInstance(t);
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (t == typeof(GameObject)) return owner != null ? Named(owner, name) ?? Child(owner, name) : null;
				if (typeof(Transform).IsAssignableFrom(t)) return owner != null ? Child(owner, name).tr : null;
				if (typeof(Component).IsAssignableFrom(t))
				{
					if (owner == null) return null;
					Component found = Named(owner, name)?.GetComponentRaw(t) ?? Find(owner, t, name);
					if (found != null || t.IsAbstract) return found;
					if (work.Count > 5000) { Debug.LogWarning("Blank placeholders: too many made for " + owner.name + "." + name); return null; }
					Component made = Child(owner, name).AddComponent(t);
					work.Add(made);
					return made;
				}
				return Asset(t, name);
			}
			if (depth >= 8) return null;
			object o = New(t);
			if (o != null) FillFields(o, owner, work, depth + 1);
			return o;
		}

		// An array a scene or prefab sized: one entry per child named <field><index> (0, 1, ...), that child
		// (or its component) or a blank asset; none: empty.
		static Array Entries(Type e, string name, Component owner)
		{
			var items = new List<object>();
			for (Transform ch; owner != null && typeof(Object).IsAssignableFrom(e) && (ch = owner.go.tr.Find(name + items.Count)) != null;)
				items.Add(e == typeof(GameObject) ? ch.go : e == typeof(Transform) ? ch : typeof(Component).IsAssignableFrom(e) ? ch.go.GetComponent(e) : (object)Asset(e, ch.name));
			Array a = Array.CreateInstance(e, items.Count);
			for (int i = 0; i < a.Length; i++) a.SetValue(items[i], i);
			return a;
		}

		// A new instance even of a type without a parameterless constructor (its fields then zero).
		internal static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		// A blank asset (sprite, clip, material, font, data...) for a reference a scene or prefab would hold.
		static Object Asset(Type t, string name)
		{
			if (t.IsAbstract) return null;
			Object o;
			if (typeof(Texture).IsAssignableFrom(t) && t.IsAssignableFrom(typeof(Texture2D))) o = new Texture2D(1, 1);
			else if (t == typeof(Sprite)) o = new Sprite { rect = new Rect(0, 0, 1, 1) };
			else
			{
				try { o = (Object)Activator.CreateInstance(t, true); }
				catch (MissingMethodException) { return null; }
				if (o is ScriptableObject) FillPlain(o, 1);
			}
			o.name = name;
			return o;
		}

		// The blank children made for a field, by owner and field name: no other field takes them over.
		static readonly ConditionalWeakTable<GameObject, Tuple<Component, string>> madeFor = new ConditionalWeakTable<GameObject, Tuple<Component, string>>();
		static GameObject ownRoot;   // filling what a blank object was asked for: the missing prefab held only its own parts

		static GameObject Child(Component owner, string name)
		{
			GameObject g = GameObject.Create(name, owner.go.isAsset, true, owner.go.tr);
			madeFor.AddOrUpdate(g, Tuple.Create(owner, name));
			return g;
		}

		// The object below the owner named as the field: the part the prefab holds for it.
		static GameObject Named(Component owner, string name)
		{
			foreach (GameObject g in owner.go.tr.Walk(true)) if ((object)g != owner.go && g.objName == name && Free(g, owner, name)) return g;
			return null;
		}

		// Not a blank made for another component's field, or for another field.
		static bool Free(GameObject g, Component owner, string name)
		{
			return !madeFor.TryGetValue(g, out var m) || (m.Item1 == (object)owner && m.Item2 == name);
		}

		static bool Takes(Component owner, Component c, Type t, string name)
		{
			return c != (object)owner && !c.destroyed && t.IsInstanceOfType(c)
				&& (c.go == owner.go || Free(c.go, owner, name));
		}

		// A component of type t on the owner's object or below it, else elsewhere in its scene or prefab.
		static Component Find(Component owner, Type t, string name)
		{
			foreach (GameObject g in owner.go.tr.Walk(true))
				foreach (Component c in g.comps) if (Takes(owner, c, t, name)) return c;
			GameObject root = owner.go.tr.root.go;
			IEnumerable<GameObject> roots = ownRoot != null ? new[] { ownRoot } : root.isAsset ? new[] { root } : (IEnumerable<GameObject>)Scenes.Roots(root.sceneData);
			foreach (GameObject r in roots)
				foreach (GameObject g in r.tr.Walk(true))
					foreach (Component c in g.comps) if (Takes(owner, c, t, name)) return c;
			return null;
		}

		// A blank object asked for a component it lacks: the missing prefab held it.
		// (Not the IoC framework's own types, nor a context's root view: views look for a ContextView up the hierarchy.)
		internal static Component AddMissing(GameObject go, Type t)
		{
			if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.ContainsGenericParameters) return null;
			if ((t.Namespace ?? "").StartsWith("strange") || typeof(strange.extensions.context.impl.ContextView).IsAssignableFrom(t)) return null;
			Engine.BeginBatch();
			Component c;
			GameObject was = ownRoot;
			try
			{
				c = go.AddComponent(t);
				ownRoot = go;
				Fill(new List<Component> { c });
			}
			finally { ownRoot = was; Engine.EndBatch(); }
			return c;
		}
	}

	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				Copy(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var pairs = new List<(Component, Component)>();
			Engine.BeginBatch();
			try
			{
				GameObject root = Tree(src, parent, map, pairs, true);
				if (parent == null) { root.tr.position = src.tr.position; root.tr.rotation = src.tr.rotation; }
				foreach (var (s, d) in pairs) Copy(s, d, map);
			}
			finally { Engine.EndBatch(); }
			return map[original];
		}

		static GameObject Tree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs, bool top)
		{
			GameObject dst = GameObject.Create(top ? src.name + "(Clone)" : src.name, false, src.blank, parent);
			dst.tag = src.tag;
			dst.selfActive = src.selfActive;
			dst.tr.CopyFrom(src.tr);
			map[src] = dst;
			map[src.tr] = dst.tr;
			foreach (Component c in src.comps.ToArray())
			{
				if (c is Transform || c.destroyed) continue;
				Component d = dst.AddRaw(c.GetType(), false);
				if (c is Behaviour b) ((Behaviour)d).enabledField = b.enabledField;
				if (d is MonoBehaviour mb) Engine.Added(mb);
				map[c] = d;
				pairs.Add((c, d));
			}
			foreach (Transform ch in src.tr.children.ToArray()) if (!ch.go.destroyed) Tree(ch.go, dst.tr, map, pairs, false);
			return dst;
		}

		static void Copy(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (FieldInfo f in Blank.Fields(src.GetType())) f.SetValue(dst, Value(f.GetValue(src), map, depth));
		}

		static object Value(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case string _: return v;
				case Array a:
					{
						Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
						for (int i = 0; i < a.Length; i++) r.SetValue(Value(a.GetValue(i), map, depth), i);
						return r;
					}
				case IList l when v.GetType().IsGenericType:
					{
						var r = (IList)Activator.CreateInstance(v.GetType());
						foreach (object x in l) r.Add(Value(x, map, depth));
						return r;
					}
			}
			Type t = v.GetType();
			if (t.IsValueType || depth >= 10) return t.IsValueType ? v : null;
			object c = Blank.New(t);
			Copy(v, c, map, depth + 1);
			return c;
		}
	}
}
