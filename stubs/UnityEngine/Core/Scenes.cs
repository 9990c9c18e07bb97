// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes built from the host's scene list, single and additive loads, unloads and their events.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal sealed class SceneData
	{
		public string name; public int handle; public bool loaded;
	}

	internal static class Scenes
	{
		sealed class Pending { public int index; public LoadSceneMode mode; public SceneData unload; public AsyncOperation op; }

		static readonly List<(string name, SceneRoot[] roots)> defs = new List<(string, SceneRoot[])>();
		internal static readonly List<SceneData> loaded = new List<SceneData>();
		static readonly List<Pending> pending = new List<Pending>();
		internal static SceneData active;
		static int handles;
		internal static SceneData DontDestroy = new SceneData { name = "DontDestroyOnLoad", handle = --handles, loaded = true };

		internal static SceneData ActiveData
		{
			get
			{
				if (active == null) { active = new SceneData { name = "", handle = ++handles, loaded = true }; loaded.Add(active); }
				return active;
			}
		}

		internal static void Define(string name, SceneRoot[] roots)
		{
			int i = defs.FindIndex(d => d.name == name);
			if (i >= 0) defs[i] = (name, roots); else defs.Add((name, roots ?? new SceneRoot[0]));
		}

		internal static void Reset()
		{
			loaded.Clear(); pending.Clear(); active = null;
		}

		internal static AsyncOperation Load(string name, LoadSceneMode mode)
		{
			int index = defs.FindIndex(d => d.name == name);
			if (index < 0)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			var p = new Pending { index = index, mode = mode, op = new AsyncOperation() };
			pending.Add(p);
			return p.op;
		}

		internal static AsyncOperation Unload(SceneData s)
		{
			if (s == null || !s.loaded) { Debug.LogError("Scene to unload is invalid"); return null; }
			if (loaded.Count <= 1) { Debug.LogError("Unloading the last loaded scene " + s.name + " is not supported"); return null; }
			var p = new Pending { unload = s, op = new AsyncOperation() };
			pending.Add(p);
			return p.op;
		}

		// Runs the loads and unloads asked for since the last frame (at the start of a frame).
		internal static void ProcessPending()
		{
			// Every load and unload queued since the last frame runs here in one go, and its
			// operation finishes at once, so a LoadSceneAsync operation is always done one frame
			// after the call, whereas in Unity it may take several frames.
			Pending[] list = pending.ToArray();
			pending.Clear();
			foreach (Pending p in list)
			{
				if (p.unload != null) UnloadNow(p.unload);
				else LoadNow(p.index, p.mode);
				p.op.Finish();
			}
		}

		static void UnloadNow(SceneData s)
		{
			if (!s.loaded) return;
			foreach (GameObject g in Engine.objects.ToArray())
				if (!g.destroyed && g.tr.parentT == null && g.sceneData == s) Engine.DestroyNow(g);
			s.loaded = false;
			loaded.Remove(s);
			if (active == s) active = loaded.Count > 0 ? loaded[0] : null;
			SceneManager.RaiseUnloaded(new Scene(s));
		}

		static void LoadNow(int index, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single) foreach (SceneData s in loaded.ToArray()) UnloadNow(s);
			var sd = new SceneData { name = defs[index].name, handle = ++handles, loaded = true };
			loaded.Add(sd);
			if (mode == LoadSceneMode.Single || active == null) active = sd;
			Engine.BeginBatch();
			var made = new List<Component>();
			foreach (SceneRoot r in defs[index].roots) Build(r, null, sd, made);
			Blank.Fill(made);
			Engine.EndBatch();
			SceneManager.RaiseLoaded(new Scene(sd), mode);
		}

		static void Build(SceneRoot r, Transform parent, SceneData sd, List<Component> made)
		{
			GameObject go = GameObject.Create(r.name, false, true, parent);
			go.sceneData = sd;
			if (r.tag != null) go.tag = r.tag;
			foreach (Type t in r.components) made.Add(go.AddComponent(t));
			if (r.children != null) foreach (SceneRoot c in r.children) Build(c, go.tr, sd, made);
		}

		internal static List<GameObject> Roots(SceneData s)
		{
			var list = new List<GameObject>();
			foreach (GameObject g in Engine.objects) if (!g.destroyed && g.tr.parentT == null && g.sceneData == s) list.Add(g);
			return list;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal readonly SceneData d;
		internal Scene(SceneData d) { this.d = d; }

		public string name { get { return d?.name; } }

		public static bool operator ==(Scene a, Scene b) { return a.d == b.d; }
		public static bool operator !=(Scene a, Scene b) { return a.d != b.d; }
		public override bool Equals(object o) { return o is Scene s && s.d == d; }
		public override int GetHashCode() { return d != null ? d.handle : 0; }
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;

		internal static void RaiseLoaded(Scene s, LoadSceneMode m) { Raise(() => sceneLoaded?.Invoke(s, m)); }
		internal static void RaiseUnloaded(Scene s) { Raise(() => sceneUnloaded?.Invoke(s)); }
		static void Raise(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

		public static Scene GetActiveScene() { return new Scene(Scenes.ActiveData); }
		public static bool SetActiveScene(Scene scene)
		{
			if (scene.d == null || !scene.d.loaded || scene.d == Scenes.DontDestroy) return false;
			Scenes.active = scene.d;
			return true;
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Scenes.Load(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Scenes.Load(sceneName, mode); }
		public static AsyncOperation UnloadSceneAsync(Scene scene) { return Scenes.Unload(scene.d); }
		public static AsyncOperation UnloadSceneAsync(string sceneName) { return Scenes.Unload(Scenes.loaded.Find(s => s.name == sceneName)); }
	}
}
