// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset, Sprite, Texture, Texture2D): assets read from the folder EngineHost.ResourcesPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		internal Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
		/// <summary>
		/// Both bodies are empty: Unity's ReadPixels copies pixels from the current render target
		/// into the texture and Apply uploads the changes, while here the texture never changes.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public class Sprite : Object
	{
		public Rect rect { get; internal set; }
		/// <summary>
		/// Only the rect is kept; the texture and pivot are ignored, whereas a Unity sprite draws
		/// from that texture around that pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { rect = rect }; }
	}

	public static class Resources
	{
		static readonly string[] TextExt = { ".txt", ".json", ".csv", ".bytes" };
		static readonly string[] ImageExt = { ".png", ".jpg", ".jpeg" };
		static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

		internal static void ClearCache() { cache.Clear(); }
		internal static IEnumerable<GameObject> LoadedPrefabs()
		{
			foreach (Object o in cache.Values) if (o is GameObject g && !g.destroyed) yield return g;
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		static Object Load(string path, Type type)
		{
			string key = Norm(path).ToLowerInvariant();
			if (cache.TryGetValue((key, type), out Object o) && !Object.IsNull(o)) return o;
			o = LoadFresh(Norm(path), type);
			if (o != null) cache[(key, type)] = o;
			return o;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var list = new List<T>();
			foreach (Object o in LoadAll(path, typeof(T))) list.Add((T)o);
			return list.ToArray();
		}
		static Object[] LoadAll(string path, Type type)
		{
			var list = new List<Object>();
			string dir = ResolveDir(Norm(path));
			if (dir == null) { Object one = Load(path, type); if (one != null) list.Add(one); return list.ToArray(); }
			var files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
			files.Sort(StringComparer.Ordinal);
			var seen = new HashSet<string>();
			foreach (string f in files)
			{
				string rel = Path.GetRelativePath(EngineHost.ResourcesPath, f).Replace('\\', '/');
				rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
				if (!seen.Add(rel)) continue;
				Object o = Load(rel, type);
				if (o != null) list.Add(o);
			}
			return list.ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var kv in new List<KeyValuePair<(string, Type), Object>>(cache)) if ((object)kv.Value == assetToUnload) cache.Remove(kv.Key);
		}
		/// <summary>
		/// Frees nothing and returns an already finished operation, whereas Unity unloads the
		/// assets that nothing references any more.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }

		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return new List<T>(Engine.FindAll<T>(true)).ToArray(); }

		// ---- reading files ----
		static string Norm(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

		// The game loads prefabs, texts, sprites, ScriptableObjects and other assets (a material) by their own type.
		static Object LoadFresh(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			string f;
			if (type == typeof(GameObject)) return (f = ResolveFile(path, ".prefab")) != null ? Prefab(f, name) : null;
			if (type == typeof(TextAsset)) return (f = ResolveFile(path, TextExt)) != null ? new TextAsset(File.ReadAllBytes(f)) { name = name } : null;
			if (type == typeof(Sprite)) return (f = ResolveFile(path, ImageExt)) != null ? new Sprite { name = name, rect = ImageRect(f) } : null;
			if (type.IsAbstract) return null;
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				if ((f = ResolveFile(path, ".asset")) == null) return null;
				var so = (ScriptableObject)Activator.CreateInstance(type, true);
				string json = File.ReadAllText(f);
				if (json.Trim().Length > 0) JsonUtility.FromJsonOverwrite(json, so);
				Blank.FillPlain(so, 0);
				so.name = name;
				Engine.AwakeAsset(so);
				return so;
			}
			// For any other type the file's content is never read: a new instance with default
			// fields stands for the asset, whereas Unity gives the stored data.
			if (ResolveFile(path, null) == null) return null;
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		// PNG keeps its size at bytes 16..23; other images count as 1x1.
		static Rect ImageRect(string file)
		{
			try
			{
				byte[] h = new byte[24];
				using (FileStream s = File.OpenRead(file)) if (s.Read(h, 0, 24) < 24 || h[1] != 'P') return new Rect(0, 0, 1, 1);
				return new Rect(0, 0, (h[16] << 24) | (h[17] << 16) | (h[18] << 8) | h[19], (h[20] << 24) | (h[21] << 16) | (h[22] << 8) | h[23]);
			}
			catch (IOException) { return new Rect(0, 0, 1, 1); }
		}

		// A prefab file: empty is a blank placeholder; else {"name", "position": [x, y], "active": false, "components": [type names or {"type", fields}], "children": [...]}
		// (position and active optional).
		static GameObject Prefab(string file, string name)
		{
			string text = File.ReadAllText(file).Trim();
			var made = new List<Component>();
			GameObject root;
			if (text.Length == 0) root = GameObject.Create(name, true, true, null);
			else
			{
				using (JsonDocument doc = JsonDocument.Parse(text)) root = Node(doc.RootElement, null, name, made);
			}
			Blank.Fill(made);
			return root;
		}

		// A prefab inside an asset-bundle file written as a JSON object of prefab trees by asset name; null when not there.
		internal static GameObject BundledPrefab(string file, string name)
		{
			if (file == null || !File.Exists(file)) return null;
			string text = File.ReadAllText(file).Trim();
			if (!text.StartsWith("{")) return null;
			var made = new List<Component>();
			GameObject root;
			using (JsonDocument doc = JsonDocument.Parse(text))
			{
				if (!doc.RootElement.TryGetProperty(name, out JsonElement e)) return null;
				root = Node(e, null, name, made);
			}
			Blank.Fill(made);
			return root;
		}

		static GameObject Node(JsonElement e, Transform parent, string fallback, List<Component> made)
		{
			string n = e.TryGetProperty("name", out JsonElement ne) ? ne.GetString() : fallback;
			GameObject go = GameObject.Create(n, true, true, parent);
			if (e.TryGetProperty("position", out JsonElement p)) go.tr.localPosition = new Vector3(p[0].GetSingle(), p[1].GetSingle(), 0f);
			if (e.TryGetProperty("active", out JsonElement a)) go.selfActive = a.GetBoolean();
			if (e.TryGetProperty("components", out JsonElement cs))
				foreach (JsonElement c in cs.EnumerateArray())
				{
					// A type name, or {"type": name, field: value...} for serialized values (JsonUtility).
					bool values = c.ValueKind == JsonValueKind.Object;
					string tn = values ? c.GetProperty("type").GetString() : c.GetString();
					Type t = Blank.TypeByName(tn);
					if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) { Debug.LogWarning("Prefab " + fallback + ": no component type " + tn); continue; }
					Component comp = go.AddComponent(t);
					if (values) JsonUtility.FromJsonOverwrite(c.GetRawText(), comp);
					made.Add(comp);
				}
			if (e.TryGetProperty("children", out JsonElement ch))
				foreach (JsonElement c in ch.EnumerateArray()) Node(c, go.tr, "GameObject", made);
			return go;
		}

		// Finds <path><ext> under ResourcesPath, matching names without regard to case.
		static string ResolveFile(string path, params string[] exts)
		{
			int slash = path.LastIndexOf('/');
			string dir = slash < 0 ? EngineHost.ResourcesPath : ResolveDir(path.Substring(0, slash));
			if (dir == null || !Directory.Exists(dir)) return null;
			string stem = path.Substring(slash + 1);
			string best = null;
			foreach (string f in Directory.GetFiles(dir))
			{
				string ext = Path.GetExtension(f).ToLowerInvariant();
				if (ext == ".meta" || !string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase)) continue;
				if (exts != null && Array.IndexOf(exts, ext) < 0) continue;
				if (best == null || Path.GetFileNameWithoutExtension(f) == stem) best = f;
			}
			return best;
		}

		static string ResolveDir(string path)
		{
			string dir = EngineHost.ResourcesPath;
			if (!Directory.Exists(dir)) return null;
			if (path.Length == 0) return dir;
			foreach (string part in path.Split('/'))
			{
				string exact = Path.Combine(dir, part), hit = Directory.Exists(exact) ? exact : null;
				if (hit == null)
					foreach (string d in Directory.GetDirectories(dir))
						if (string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase)) { hit = d; break; }
				if (hit == null) return null;
				dir = hit;
			}
			return dir;
		}
	}
}
