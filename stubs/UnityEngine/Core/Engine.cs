// Stand-in for the Unity engine (the player: lifecycle messages, the player loop, destroy, Invoke) and the host API EngineHost/SceneRoot.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	// One object of a scene in the host's scene list: its name, the behaviours it holds, its tag and children.
	public sealed class SceneRoot
	{
		public string name;
		public Type[] components;
		public string tag;
		public SceneRoot[] children;
		public SceneRoot(string name, params Type[] components) { this.name = name; this.components = components ?? Type.EmptyTypes; }
	}

	public static class EngineHost
	{
		static string resourcesPath, persistentDataPath, bundlesPath;
		internal static string AssemblyDir { get { return Path.GetDirectoryName(typeof(EngineHost).Assembly.Location) ?? AppContext.BaseDirectory; } }

		public static void DefineScene(string sceneName, params SceneRoot[] roots) { Scenes.Define(sceneName, roots); }
		public static void Frame() { Engine.Frame(); }
		public static void RunFrames(int n) { for (int i = 0; i < n && !Engine.quit; i++) Engine.Frame(); }
		public static bool QuitRequested { get { return Engine.quit; } }
		public static string ResourcesPath { get { return resourcesPath ?? Path.Combine(AssemblyDir, "Resources"); } set { resourcesPath = value; Resources.ClearCache(); } }
		public static string PersistentDataPath
		{
			get { return persistentDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Match3Game"); }
			set { persistentDataPath = value; }
		}
		public static string BundlesPath { get { return bundlesPath ?? Path.Combine(AssemblyDir, "Bundles"); } set { bundlesPath = value; } }
		// Sends OnApplicationPause(paused) and OnApplicationFocus(!paused), as when the app goes to or comes from the background.
		public static void Pause(bool paused) { Engine.Broadcast(l => l.Pause, paused); Engine.Broadcast(l => l.Focus, !paused); }
		public static void Reset() { Engine.Reset(); }
	}

	internal sealed class InvokeEntry { public MonoBehaviour mb; public string name; public double at; public float repeat; public int frame; }

	internal static class Engine
	{
		internal const double Step = 1.0 / 60.0;
		internal static readonly List<GameObject> objects = new List<GameObject>();      // scene objects, in creation order
		internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();   // awoken behaviours
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		internal static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static bool inFrame, atEndOfFrame, quit, quitSent;
		static int batchDepth;
		static readonly List<MonoBehaviour> batch = new List<MonoBehaviour>();

		internal sealed class Life { public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnGUI, OnDisable, OnDestroy, Pause, Quit, Focus; }
		static readonly Dictionary<Type, Life> lifes = new Dictionary<Type, Life>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		static Life L(MonoBehaviour mb)
		{
			Type t = mb.GetType();
			if (!lifes.TryGetValue(t, out Life l))
				lifes[t] = l = new Life
				{
					Awake = FindMethod(t, "Awake", 0), OnEnable = FindMethod(t, "OnEnable", 0), Start = FindMethod(t, "Start", 0),
					Update = FindMethod(t, "Update", 0), LateUpdate = FindMethod(t, "LateUpdate", 0), FixedUpdate = FindMethod(t, "FixedUpdate", 0),
					OnGUI = FindMethod(t, "OnGUI", 0), OnDisable = FindMethod(t, "OnDisable", 0), OnDestroy = FindMethod(t, "OnDestroy", 0),
					Pause = FindMethod(t, "OnApplicationPause", 1), Quit = FindMethod(t, "OnApplicationQuit", 0), Focus = FindMethod(t, "OnApplicationFocus", 1),
				};
			return l;
		}

		// A method by Unity's message rules: any visibility, declared on the type or a base below MonoBehaviour.
		// argc: 0 or 1 parameters exactly; -1: none, else one.
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			if (methods.TryGetValue((type, name, argc), out MethodInfo found)) return found;
			const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (int n in argc < 0 ? new[] { 0, 1 } : new[] { argc })
			{
				for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(F))
						if (m.Name == name && m.GetParameters().Length == n && !m.IsGenericMethodDefinition) { found = m; break; }
				if (found != null) break;
			}
			return methods[(type, name, argc)] = found;
		}

		internal static void Call(Object target, MethodInfo m, object[] args = null, bool coroutine = true)
		{
			if (m == null) return;
			try
			{
				object r = m.Invoke(target, args);
				// Here any message that returns an IEnumerator is started as a coroutine,
				// including Update, LateUpdate and FixedUpdate; Unity refuses to run those
				// per-frame messages as coroutines.
				if (coroutine && r is IEnumerator e && target is MonoBehaviour mb && !Object.IsNull(mb) && mb.go.activeInHierarchy) Coroutines.Start(mb, e, m.Name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
		}

		// Awake and OnEnable of a ScriptableObject as it is created or loaded.
		internal static void AwakeAsset(ScriptableObject so)
		{
			Call(so, FindMethod(so.GetType(), "Awake", 0));
			Call(so, FindMethod(so.GetType(), "OnEnable", 0));
		}

		// ---- lifecycle ----
		internal static void BeginBatch() { batchDepth++; }
		internal static void EndBatch()
		{
			if (--batchDepth > 0) return;
			MonoBehaviour[] list = batch.ToArray();
			batch.Clear();
			foreach (MonoBehaviour mb in list) Activate(mb);
		}

		internal static void Added(MonoBehaviour mb)
		{
			if (mb.go.isAsset) return;
			if (batchDepth > 0) batch.Add(mb);
			else Activate(mb);
		}

		static void Activate(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.go.activeInHierarchy) return;
			Life l = L(mb);
			if (!mb.awoken)
			{
				mb.awoken = true;
				live.Add(mb);
				Call(mb, l.Awake);
				if (mb.destroyed || !mb.go.activeInHierarchy) return;
				Call(mb, l.Pause, new object[] { false });   // as Unity: OnApplicationPause(false) just after Awake
			}
			if (mb.enabledField && !mb.enableCalled) { mb.enableCalled = true; Call(mb, l.OnEnable); }
			if (mb.enabledField && !mb.started && !mb.startQueued) { mb.startQueued = true; startQueue.Add(mb); }
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if (!mb.enableCalled) return;
			mb.enableCalled = false;
			Call(mb, L(mb).OnDisable);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.awoken || mb.destroyed || !mb.go.activeInHierarchy) return;
			if (mb.enabledField) Activate(mb); else Deactivate(mb);
		}

		internal static void ActivationChanged(GameObject g, bool was)
		{
			if (batchDepth > 0 || g.isAsset) return;
			bool now = g.activeInHierarchy;
			if (was == now) return;
			foreach (GameObject x in g.tr.Walk(false, true))
				foreach (Component c in x.comps.ToArray())
				{
					if (!(c is MonoBehaviour mb)) continue;
					if (now) Activate(mb);
					else { Deactivate(mb); Coroutines.StopOwnedBy(mb); }
				}
		}

		// ---- the frame ----
		internal static void Frame()
		{
			if (inFrame) return;
			inFrame = true;
			try
			{
				Time.Advance();
				Scenes.ProcessPending();
				RunStarts();
				// In this stub FixedUpdate runs exactly once per frame, whereas Unity runs it zero
				// or more times per frame according to the fixed time step.
				Phase(l => l.FixedUpdate);
				Phase(l => l.Update);
				RunInvokes();
				Coroutines.Resume(false);
				Phase(l => l.LateUpdate);
				// OnGUI is called once per frame in this stub; Unity may call it several times per
				// frame, once for each GUI event such as layout, repaint and input.
				Phase(l => l.OnGUI);
				atEndOfFrame = true;
				Coroutines.Resume(true);
				ProcessDestroys();
				if (quit && !quitSent) SendQuit();
			}
			finally { inFrame = false; atEndOfFrame = false; }
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 50 && startQueue.Count > 0; pass++)
			{
				MonoBehaviour[] list = startQueue.ToArray();
				startQueue.Clear();
				foreach (MonoBehaviour mb in list)
				{
					mb.startQueued = false;
					if (mb.destroyed || mb.started || !mb.enabledField || !mb.go.activeInHierarchy) continue;
					mb.started = true;
					Call(mb, L(mb).Start);
				}
			}
		}

		static void Phase(Func<Life, MethodInfo> which)
		{
			foreach (MonoBehaviour mb in live.ToArray())
			{
				MethodInfo m = which(L(mb));
				if (m != null && !mb.destroyed && mb.started && mb.enabledField && mb.go.activeInHierarchy) Call(mb, m);
			}
		}

		internal static void Broadcast(Func<Life, MethodInfo> which, object arg)
		{
			foreach (MonoBehaviour mb in live.ToArray())
			{
				MethodInfo m = which(L(mb));
				if (m != null && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
		}

		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { mb = mb, name = name, at = Time.timeD + Math.Max(0f, time), repeat = repeat, frame = Time.frameCount });
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in invokes.ToArray())
			{
				if (!invokes.Contains(i)) continue;
				if (Object.IsNull(i.mb)) { invokes.Remove(i); continue; }
				if (Time.frameCount <= i.frame || Time.timeD + 1e-6 < i.at) continue;
				if (i.repeat > 0f) { i.at += i.repeat; i.frame = Time.frameCount; } else invokes.Remove(i);
				MethodInfo m = FindMethod(i.mb.GetType(), i.name, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.name + " couldn't be called.");
				else Call(i.mb, m, null, false);
			}
		}

		static void ProcessDestroys()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				var due = destroyQueue.FindAll(d => d.at <= Time.timeD + 1e-6);
				if (due.Count == 0) break;
				destroyQueue.RemoveAll(d => d.at <= Time.timeD + 1e-6);
				foreach (var d in due) DestroyNow(d.obj);
			}
			Compact();
		}

		static void Compact()
		{
			objects.RemoveAll(g => g.destroyed);
			live.RemoveAll(m => m.destroyed);
			invokes.RemoveAll(i => Object.IsNull(i.mb));
		}

		static void SendQuit()
		{
			quitSent = true;
			Broadcast(l => l.Quit, null);
		}

		internal static void RequestQuit()
		{
			quit = true;
			if (!inFrame && !quitSent) SendQuit();
		}

		// ---- destroy ----
		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) return;
			if (o is GameObject g) DestroyObject(g);
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (o is Component c) DestroyComponent(c);
			else o.destroyed = true;
		}

		static void DestroyObject(GameObject g)
		{
			var list = new List<GameObject>(g.tr.Walk(true));
			if (!g.isAsset)
			{
				foreach (GameObject x in list) foreach (Component c in x.comps.ToArray()) if (c is MonoBehaviour mb) Deactivate(mb);
				foreach (GameObject x in list) foreach (Component c in x.comps.ToArray()) if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, L(mb).OnDestroy);
			}
			foreach (GameObject x in list)
			{
				foreach (Component c in x.comps) { c.destroyed = true; if (c is MonoBehaviour mb) Coroutines.StopOwnedBy(mb); }
				x.destroyed = true;
			}
			if (g.tr.parentT != null) g.tr.parentT.children.Remove(g.tr);
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb && !c.go.isAsset)
			{
				Deactivate(mb);
				if (mb.awoken) Call(mb, L(mb).OnDestroy);
				Coroutines.StopOwnedBy(mb);
			}
			c.destroyed = true;
			c.go.comps.Remove(c);
		}

		// ---- queries ----
		internal static IEnumerable<T> FindAll<T>(bool all) where T : Object
		{
			Type type = typeof(T);
			bool wantGo = type == typeof(GameObject) || type == typeof(Object);
			var sources = new List<GameObject>();
			foreach (GameObject g in objects) if (!g.destroyed && (all || g.activeInHierarchy)) sources.Add(g);
			if (all) foreach (GameObject p in Resources.LoadedPrefabs()) sources.AddRange(p.tr.Walk(true));
			foreach (GameObject g in sources)
			{
				if (wantGo) yield return (T)(Object)g;
				if (type == typeof(GameObject)) continue;
				foreach (Component c in g.comps.ToArray()) if (!c.destroyed && c is T t) yield return t;
			}
		}

		internal static int RootIndex(GameObject go)
		{
			int i = 0;
			foreach (GameObject g in objects)
			{
				if (g == go) return i;
				if (!g.destroyed && g.tr.parentT == null && g.sceneData == go.sceneData) i++;
			}
			return i;
		}

		internal static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.tr.parentT == null) DestroyNow(g);
			objects.Clear(); live.Clear(); startQueue.Clear(); destroyQueue.Clear(); invokes.Clear(); batch.Clear();
			Coroutines.all.Clear();
			batchDepth = 0; quit = quitSent = inFrame = atEndOfFrame = false;
			Scenes.Reset();
			Resources.ClearCache();
			Time.Reset();
			Application.targetFrameRate = -1;
			PlayerPrefs.ResetCache();
			Purchasing.TestStore.Reset();
		}
	}
}
