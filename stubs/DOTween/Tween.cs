// Small working replacement for DOTween (DG.Tweening): tweens and sequences that run over the engine's time and fire their callbacks in order.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	// The hidden manager object: advances every live root tween once per frame.
	internal sealed class DOTweenComponent : MonoBehaviour
	{
		private void Update() { DOTween.Step(); }
		private void OnDestroy() { DOTween.Forget(this); }
	}
}

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);

	/// <summary>
	/// Only a few of DOTween's eases and loop types exist in this stub; DOTween also has others,
	/// such as InOutQuad and Yoyo loops.
	/// </summary>
	public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InExpo, InBack, OutBack }
	public enum LoopType { Restart, Incremental }
	public enum RotateMode { Fast }
	public enum PathType { Linear, CatmullRom }
	public enum PathMode { Ignore, Full3D }
	public enum LogBehaviour { ErrorsOnly }

	public abstract class Tween
	{
		internal object target;
		internal Sequence parent;
		internal float delay, duration;
		internal double elapsed, waited;
		internal int loops = 1, loop;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool autoKill = true, playing = true, active = true, started, complete, unscaled;
		internal TweenCallback onStart, onUpdate, onComplete, onKill;

		internal Tween() { DOTween.Register(this); }

		internal bool Alive => active && (parent == null || parent.Alive);
		internal double Total => loops < 0 ? double.PositiveInfinity : (double)duration * loops;
		// Length of this tween inside a parent sequence (nested tweens never loop for ever).
		internal float Span => delay + duration * Math.Max(1, loops);

		// Kill(true) completes a sequence without firing the callbacks of what it holds, as DOTween's Complete does.
		internal static bool muted;

		internal void Call(TweenCallback cb)
		{
			if (cb == null || (muted && parent != null)) return;
			try { cb(); } catch (Exception e) { Debug.LogException(e); }
		}

		// One frame of a root tween.
		internal void Advance(double dt)
		{
			if (!active || !playing || complete) return;
			if (waited < delay)
			{
				waited += dt;
				if (waited < delay) return;
				dt = waited - delay;
				waited = delay;
			}
			Run(elapsed + dt);
			if (active && complete && autoKill) KillNow();
		}

		// Driven by a parent sequence: local time includes this tween's delay.
		internal void Drive(double local)
		{
			if (local < delay || complete) return;
			Run(local - delay);
		}

		// Moves to pos (time after the delay), crossing loops in order.
		internal void Run(double pos)
		{
			if (!started) { started = true; Call(onStart); if (!Alive) return; }
			double total = Total;
			if (pos > total) pos = total;
			if (pos < 0) pos = 0;
			while (duration > 0 && (loops < 0 || loop < loops - 1) && pos >= (loop + 1) * (double)duration)
			{
				Apply(loop, duration);
				if (!Alive) return;
				loop++;
				NewLoop();
			}
			elapsed = pos;
			Apply(loop, duration <= 0 ? 0 : Math.Min(duration, pos - loop * (double)duration));
			if (!Alive) return;
			Call(onUpdate);
			if (!Alive) return;
			if (pos >= total && !complete) { complete = true; playing = false; Call(onComplete); }
		}

		internal void CompleteNow()
		{
			if (complete) return;
			waited = delay;
			if (loops >= 0) { Run(Total); return; }
			if (!started) { started = true; Call(onStart); if (!Alive) return; }
			Apply(loop, duration);
			if (Alive) { complete = true; playing = false; Call(onComplete); }
		}

		internal virtual void KillNow()
		{
			if (!active) return;
			active = false;
			playing = false;
			Call(onKill);
		}

		// Kills the root that drives this tween (a target was destroyed or a setter failed).
		internal void Fail()
		{
			Tween root = this;
			while (root.parent != null) root = root.parent;
			root.KillNow();
		}

		internal virtual void ResetState() { elapsed = 0; loop = 0; complete = false; }
		internal virtual void NewLoop() { }
		internal abstract void Apply(int loopIndex, double local);
		internal abstract void Unapply();

		public void Kill(bool complete = false)
		{
			if (!active || parent != null) return;
			if (complete)
			{
				muted = true;
				try { CompleteNow(); } finally { muted = false; }
			}
			KillNow();
		}

		public void Rewind(bool includeDelay = true)
		{
			if (!active || parent != null) return;
			Unapply();
			ResetState();
			if (includeDelay) waited = 0;
			playing = false;
		}

		public void Restart()
		{
			if (!active || parent != null) return;
			Rewind(true);
			playing = true;
		}

		public bool IsActive() => active;
		public bool IsPlaying() => active && playing && !complete;
		public bool IsComplete() => active && complete;
		public bool IsInitialized() => active && started;
		public float Duration(bool includeLoops = true) =>
			!includeLoops ? duration : loops < 0 ? float.PositiveInfinity : duration * loops;
	}

	public class Tweener : Tween
	{
		private readonly Action init;
		private readonly Action<float, int> set;
		private bool inited;

		// init captures the start value when the tween first runs; set gets the eased time and the loop count (incremental loops).
		internal Tweener(object target, float duration, Action init, Action<float, int> set)
		{
			this.target = target;
			this.duration = Math.Max(0, duration);
			this.init = init;
			this.set = set;
		}

		private bool Set(float e, int n)
		{
			if (target is UnityEngine.Object o && o == null) { Fail(); return false; }
			try
			{
				if (!inited) { inited = true; init?.Invoke(); }
				set(e, n);
				return true;
			}
			catch (Exception ex)
			{
				Debug.LogWarning("DOTween: a tween's target or setter failed, the tween is killed: " + ex.Message);
				Fail();
				return false;
			}
		}

		internal override void Apply(int loopIndex, double local) =>
			Set(Eases.Eval(ease, duration <= 0 ? 1f : (float)(local / duration)), loopType == LoopType.Incremental ? loopIndex : 0);

		internal override void Unapply() { if (inited) Set(0f, 0); }
	}

	public sealed class Sequence : Tween
	{
		private sealed class Item { public float at; public Tween tween; public TweenCallback cb; public bool done; }
		private readonly List<Item> items = new List<Item>();
		private float last;

		internal Sequence() { ease = Ease.Linear; }

		private Sequence Add(float at, Tween t, TweenCallback cb)
		{
			if (t != null)
			{
				if (t.parent != null || !t.active || t == this) return this;
				t.parent = this;
				if (t.loops < 0) t.loops = 1;
			}
			int i = items.Count;
			while (i > 0 && items[i - 1].at > at) i--;
			items.Insert(i, new Item { at = at, tween = t, cb = cb });
			last = at;
			duration = Math.Max(duration, at + (t != null ? t.Span : 0));
			return this;
		}

		public Sequence Append(Tween t) => t == null ? this : Add(duration, t, null);
		public Sequence Join(Tween t) => t == null ? this : Add(last, t, null);
		public Sequence AppendCallback(TweenCallback callback) => Add(duration, null, callback);
		public Sequence AppendInterval(float interval) { last = duration; duration += Math.Max(0, interval); return this; }

		public Sequence PrependInterval(float interval)
		{
			interval = Math.Max(0, interval);
			foreach (var it in items) it.at += interval;
			duration += interval;
			last = 0;
			return this;
		}

		internal override void Apply(int loopIndex, double local)
		{
			bool end = local >= duration;
			double now = ease == Ease.Linear || duration <= 0 ? local : Eases.Eval(ease, (float)(local / duration)) * (double)duration;
			for (int i = 0; i < items.Count; i++)
			{
				var it = items[i];
				if (it.done) continue;
				if (!end && now < it.at) break;
				if (it.cb != null)
				{
					it.done = true;
					if (!muted) Call(it.cb);
				}
				else if (it.tween != null)
				{
					it.tween.Drive(end ? double.MaxValue : now - it.at);
					if (it.tween.complete || !it.tween.active) it.done = true;
				}
				else it.done = true;
				if (!Alive) return;
			}
		}

		internal override void Unapply()
		{
			for (int i = items.Count - 1; i >= 0; i--)
				if (items[i].tween != null && items[i].tween.started) items[i].tween.Unapply();
		}

		internal override void ResetState()
		{
			base.ResetState();
			NewLoop();
		}

		internal override void NewLoop()
		{
			foreach (var it in items) { it.done = false; it.tween?.ResetState(); }
		}

		internal override void KillNow()
		{
			if (!active) return;
			foreach (var it in items) it.tween?.KillNow();
			base.KillNow();
		}
	}

	internal static class Eases
	{
		private const float C1 = 1.70158f, C3 = C1 + 1f;

		internal static float Eval(Ease ease, float t)
		{
			if (t >= 1f) return 1f;
			if (t <= 0f) return 0f;
			switch (ease)
			{
				case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
				case Ease.InExpo: return (float)Math.Pow(2, 10 * t - 10);
				case Ease.InBack: return C3 * t * t * t - C1 * t * t;
				case Ease.OutBack: { float u = t - 1f; return 1f + C3 * u * u * u + C1 * u * u; }
				default: return t;
			}
		}
	}
}
