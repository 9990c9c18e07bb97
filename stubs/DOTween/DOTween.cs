// Small working replacement for DOTween (DG.Tweening): the static entry points, the frame driver and the tween settings.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		private static readonly List<Tween> live = new List<Tween>();
		private static DOTweenComponent host;

		internal static void Register(Tween t)
		{
			if (host == null)
			{
				// First tween, or the manager was destroyed (EngineHost.Reset): tweens of the old world are dropped.
				live.Clear();
				var go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				host = go.AddComponent<DOTweenComponent>();
			}
			live.Add(t);
		}

		internal static void Forget(DOTweenComponent component)
		{
			if (!ReferenceEquals(component, host)) return;
			live.Clear();
			host = null;
		}

		internal static void Step()
		{
			double dt = Time.deltaTime, udt = Time.unscaledDeltaTime;
			foreach (var t in live.ToArray())
				if (t.active && t.parent == null) t.Advance(t.unscaled ? udt : dt);
			live.RemoveAll(t => !t.active || t.parent != null);
		}

		internal static int KillTarget(object target)
		{
			int n = 0;
			foreach (var t in live.ToArray())
				if (t.active && t.parent == null && ReferenceEquals(t.target, target)) { t.Kill(); n++; }
			return n;
		}

		/// <summary>
		/// Init, SetTweensCapacity and ClearCachedTweens do nothing in this stub, while DOTween
		/// sets up its settings and tween pools in them.
		/// </summary>
		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { }
		public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }
		public static void ClearCachedTweens() { }

		public static Sequence Sequence() => new Sequence();

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
			ShortcutExtensions.F(null, () => getter(), v => setter(v), endValue, duration);

		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
			ShortcutExtensions.F(null, () => startValue, v => setter(v), endValue, duration);
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			var s = DOTween.Sequence().AppendInterval(delay).AppendCallback(callback);
			s.unscaled = ignoreTimeScale;
			return s;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = Math.Max(0, delay); return t; }
		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops == 0 ? 1 : loops < 0 ? (t.parent != null ? 1 : -1) : loops;
			t.loopType = loopType;
			return t;
		}

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

		public static T Play<T>(this T t) where T : Tween { if (t.active && t.parent == null) t.playing = true; return t; }
		public static T Pause<T>(this T t) where T : Tween { if (t.active && t.parent == null) t.playing = false; return t; }
	}
}
