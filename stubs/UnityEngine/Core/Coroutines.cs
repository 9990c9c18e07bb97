// Stand-in for the Unity engine (coroutines and yield instructions): Coroutine, WaitForSeconds, WaitForEndOfFrame, WaitUntil, WaitWhile, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>
	/// This stub does not implement IEnumerator, unlike Unity's CustomYieldInstruction, and it has
	/// only keepWaiting, so it can't be stepped like an enumerator.
	/// </summary>
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	/// <summary>
	/// Only isDone is present in this stub, whereas Unity's AsyncOperation also has progress,
	/// priority, allowSceneActivation and a completed event.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		bool done;
		public bool isDone { get { return done; } }
		// Marks the operation finished (called by the engine and by other stand-ins).
		protected internal void Finish() { done = true; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object wait;          // what the routine waits on
		internal int waitFrame;        // frame in which it yielded
		internal double waitUntil;     // for WaitForSeconds
		internal Coroutine() { }
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> all = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (Object.IsNull(mb) || !mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (Object.IsNull(mb) ? "null" : mb.name) + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb, root = routine, methodName = methodName };
			c.stack.Push(routine);
			all.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(MonoBehaviour mb, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in all.ToArray()) if (c.owner == (object)mb && !c.done && which(c)) Finish(c);
		}

		internal static void StopOwnedBy(MonoBehaviour mb) { Stop(mb, c => true); }

		static void Finish(Coroutine c)
		{
			c.done = true;
			c.stack.Clear();
			all.Remove(c);
		}

		// Runs the routine until it yields something that waits, or ends.
		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				if (c.stack.Count == 0) { Finish(c); return; }
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(c); return; }
				if (c.done) return;
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				c.waitFrame = Time.frameCount;
				c.wait = y;
				switch (y)
				{
					case null: return;
					case WaitForSeconds w: c.waitUntil = Time.timeD + w.seconds; return;
					case WaitForEndOfFrame _: c.waitFrame = Engine.inFrame && !Engine.atEndOfFrame ? Time.frameCount : Time.frameCount + 1; return;
					case Coroutine other: if (other.done) continue; return;
					case AsyncOperation op: if (op.isDone) continue; return;
					case CustomYieldInstruction cy: if (!cy.keepWaiting) continue; return;
					case IEnumerator nested: c.stack.Push(nested); continue;
					default: return;
				}
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object y = c.wait;
			if (endOfFrame) return y is WaitForEndOfFrame && Time.frameCount >= c.waitFrame;
			if (y is WaitForEndOfFrame) return false;
			if (Time.frameCount <= c.waitFrame && !(y is Coroutine)) return false;
			switch (y)
			{
				case WaitForSeconds _: return Time.timeD + 1e-6 >= c.waitUntil;
				case Coroutine other: return other.done;
				case AsyncOperation op: return op.isDone;
				case CustomYieldInstruction cy: return !cy.keepWaiting;
				default: return true;
			}
		}

		// Resumes every routine whose wait is over (the coroutine phase, or the end-of-frame phase).
		internal static void Resume(bool endOfFrame)
		{
			foreach (Coroutine c in all.ToArray())
			{
				if (c.done) continue;
				if (Object.IsNull(c.owner) || !c.owner.go.activeInHierarchy) { Finish(c); continue; }
				bool ready;
				try { ready = Ready(c, endOfFrame); }
				catch (Exception e) { Debug.LogException(e); Finish(c); continue; }
				if (ready) Step(c);
			}
			// A routine waiting on another one goes on as soon as that one ends.
			for (bool again = true; again;)
			{
				again = false;
				foreach (Coroutine c in all.ToArray())
					if (!c.done && c.wait is Coroutine other && other.done) { again = true; Step(c); }
			}
		}
	}
}
