// Small working replacement for DOTween (DG.Tweening): the DO* shortcuts the game calls on Transform and Graphic.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		// Start value read when the tween first runs; exact end value at completion; incremental loops add (end - start) per loop.
		private static Tweener V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
		{
			Vector3 s = default;
			return new Tweener(target, duration, () => s = get(), (e, n) => set(e == 1f && n == 0 ? end : s + (end - s) * (e + n)));
		}

		internal static Tweener F(object target, Func<float> get, Action<float> set, float end, float duration)
		{
			float s = 0;
			return new Tweener(target, duration, () => s = get(), (e, n) => set(e == 1f && n == 0 ? end : s + (end - s) * (e + n)));
		}

		/// <summary>
		/// Snapping is ignored here and in DOLocalMove, while DOTween rounds the values to whole
		/// numbers when it is true.
		/// </summary>
		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
			V3(t, () => t.position, v => t.position = v, endValue, duration);
		public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
			F(t, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, endValue, duration);
		public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
			F(t, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, endValue, duration);
		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
			V3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) =>
			F(t, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration);
		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
			F(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration);
		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
			V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);
		public static Tweener DOScale(this Transform t, float endValue, float duration) =>
			V3(t, () => t.localScale, v => t.localScale = v, new Vector3(endValue, endValue, endValue), duration);

		// Fast mode: each angle turns the short way round.
		private static Tweener Rotate(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
		{
			Vector3 s = default, d = default;
			return new Tweener(t, duration, () =>
			{
				s = get();
				d = new Vector3(Wrap(end.x - s.x), Wrap(end.y - s.y), Wrap(end.z - s.z));
			}, (e, n) => set(e == 1f && n == 0 ? end : s + d * (e + n)));
		}

		private static float Wrap(float a)
		{
			a %= 360f;
			if (a > 180f) a -= 360f;
			else if (a < -180f) a += 360f;
			return a;
		}

		/// <summary>
		/// The mode argument is ignored in this stub, so FastBeyond360 and the other modes also
		/// turn the short way, unlike DOTween.
		/// </summary>
		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
			Rotate(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration);
		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
			Rotate(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration);

		// A punch swings out along the vector and back; vibrato lobes shrink linearly, the backward ones scaled by elasticity.
		private static Tweener Punch(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			Vector3 s = default;
			int lobes = Math.Max(1, vibrato);
			return new Tweener(t, duration, () => s = get(), (e, n) =>
			{
				if (e <= 0f || e >= 1f) { set(s); return; }
				float x = e * lobes;
				int k = (int)x;
				float amp = (float)(lobes - k) / lobes * (k % 2 == 1 ? -Mathf.Clamp01(elasticity) : 1f);
				set(s + punch * (amp * (float)Math.Sin(Math.PI * (x - k))));
			});
		}

		public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false) =>
			Punch(t, () => t.localPosition, v => t.localPosition = v, punch, duration, vibrato, elasticity);
		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
			Punch(t, () => t.localScale, v => t.localScale = v, punch, duration, vibrato, elasticity);
		public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
			Punch(t, () => t.localEulerAngles, v => t.localEulerAngles = v, punch, duration, vibrato, elasticity);

		// Straight line to the end in x/z, with numJumps arcs of jumpPower height on y.
		public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			Vector3 s = default;
			// Snapping is ignored, and this gives one Tweener where DOTween's DOJump returns a
			// Sequence.
			int jumps = Math.Max(1, numJumps);
			return new Tweener(t, duration, () => s = t.position, (e, n) =>
			{
				if (e == 1f) { t.position = endValue; return; }
				var p = s + (endValue - s) * e;
				p.y += jumpPower * (float)Math.Abs(Math.Sin(Math.PI * jumps * e));
				t.position = p;
			});
		}

		// Moves through the waypoints (from the current position) at an even speed; CatmullRom smooths with resolution points per segment.
		public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
		{
			var pts = new List<Vector3>();
			var len = new List<float>();
			return new Tweener(t, duration, () =>
			{
				var wp = new List<Vector3> { t.position };
				if (path != null) foreach (var w in path) if (Vector3.Distance(w, wp[wp.Count - 1]) > 1e-5f) wp.Add(w);
				pts.Add(wp[0]);
				for (int i = 0; i < wp.Count - 1; i++)
				{
					if (pathType != PathType.CatmullRom) { pts.Add(wp[i + 1]); continue; }
					Vector3 p0 = wp[Math.Max(0, i - 1)], p1 = wp[i], p2 = wp[i + 1], p3 = wp[Math.Min(wp.Count - 1, i + 2)];
					int res = Math.Max(1, resolution);
					for (int k = 1; k <= res; k++)
					{
						float u = (float)k / res;
						pts.Add(k == res ? p2 : 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u)));
					}
				}
				len.Add(0);
				for (int i = 1; i < pts.Count; i++) len.Add(len[i - 1] + Vector3.Distance(pts[i - 1], pts[i]));
			}, (e, n) =>
			{
				float total = len[len.Count - 1];
				if (e >= 1f || total <= 0f) { t.position = pts[pts.Count - 1]; return; }
				float d = Math.Max(0f, e) * total;
				int i = 1;
				while (i < pts.Count - 1 && len[i] < d) i++;
				float seg = len[i] - len[i - 1];
				t.position = seg <= 0f ? pts[i] : pts[i - 1] + (pts[i] - pts[i - 1]) * ((d - len[i - 1]) / seg);
			});
		}

		public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
			F(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue, duration);

		public static Tweener DOColor(this Graphic g, Color endValue, float duration)
		{
			Color s = default;
			return new Tweener(g, duration, () => s = g.color, (e, n) => g.color = e == 1f ? endValue :
				new Color(s.r + (endValue.r - s.r) * e, s.g + (endValue.g - s.g) * e, s.b + (endValue.b - s.b) * e, s.a + (endValue.a - s.a) * e));
		}

		public static int DOKill(this Transform target) => DOTween.KillTarget(target);
	}
}
