// Stands in for DOTween (DG.Tweening) with its UI, sprite and TextMeshPro modules: tweens of floats,
// vectors and colours that the host's frame loop advances through DOTween.Step.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	/// <summary>
	/// Only these twelve eases exist here, while DOTween offers many more, such as InQuad or
	/// OutElastic.
	/// </summary>
	public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce, InOutCirc }
	public enum LoopType { Restart, Yoyo, Incremental }
	public enum RotateMode { Fast, FastBeyond360 }
	public enum PathType { CatmullRom }
	public enum PathMode { Full3D }

	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public abstract class Tween
	{
		internal object target;
		internal float duration, delay, position;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool relative, unscaled, started, active = true;
		internal TweenCallback onStart, onComplete;
		// startup reads the start value (after the delay, as DOTween does); apply sets the eased value,
		// where the integer part counts the loops done by an incremental tween.
		internal Action startup;
		internal Action<float> apply;

		internal void Advance(float dt)
		{
			if (delay > 0)
			{
				delay -= dt;
				if (delay > 0)
					return;
				dt = -delay;
				delay = 0;
			}
			if (!started)
			{
				Startup();
				DOTween.Call(onStart);
				if (!active)
					return;
			}
			position += dt;
			if (loops != -1 && position >= duration * loops)
				Complete();
			else
				Apply();
		}

		void Startup()
		{
			started = true;
			startup?.Invoke();
		}

		void Apply()
		{
			int loop = 0;
			float t = 1;
			if (duration > 0)
			{
				loop = (int)(position / duration);
				t = (position - loop * duration) / duration;
			}
			if (loops != -1 && (duration <= 0 || loop >= loops))
			{
				loop = loops - 1;
				t = 1;
			}
			bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
			float e = DOTween.Evaluate(ease, back ? 1 - t : t);
			if (loopType == LoopType.Incremental)
				e += loop;
			apply?.Invoke(e);
		}

		internal void Complete()
		{
			if (!started)
				Startup();
			position = duration * loops;
			Apply();
			active = false;
			DOTween.Call(onComplete);
		}

		internal void Kill(bool complete)
		{
			if (!active)
				return;
			if (complete && loops != -1)
				DOTween.Safely(this, Complete);
			active = false;
		}
	}

	public class Tweener : Tween { }

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();

		internal static void Step(float dt)
		{
			foreach (var t in tweens.ToArray())
			{
				if (!t.active)
					continue;
				if (t.target is UnityEngine.Object o && o == null)
				{
					t.active = false;
					continue;
				}
				Safely(t, () => t.Advance(t.unscaled ? Time.unscaledDeltaTime : dt));
			}
			tweens.RemoveAll(t => !t.active);
		}

		/// <summary>Safe mode, on by default: a getter or setter that throws (its target gone while it tweens) kills
		/// the tween with a warning; the frame goes on. A callback's exception is an error (Call).</summary>
		internal static void Safely(Tween t, Action step)
		{
			try
			{
				step();
			}
			catch (Exception e)
			{
				t.active = false;
				Debug.LogWarning("DOTween safe mode: a tween's target or its getter or setter failed, the tween is killed (" + e.GetType().Name + ": " + e.Message + ")");
			}
		}

		internal static void Clear()
		{
			foreach (var t in tweens)
				t.active = false;
			tweens.Clear();
		}

		internal static void Call(TweenCallback callback)
		{
			if (callback == null)
				return;
			try
			{
				callback();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static Tweener Add(object target, float duration, Action startup, Action<float> apply)
		{
			var t = new Tweener { target = target, duration = duration, startup = startup, apply = apply };
			tweens.Add(t);
			return t;
		}

		// A tween of any value from its getter's start to end (plus the start when relative); lerp is unclamped
		// so that overshooting eases and incremental loops go past the end.
		internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
		{
			T from = default, to = default;
			Tweener t = null;
			t = Add(target, duration, () => { from = get(); to = t.relative ? add(from, end) : end; }, e => set(lerp(from, to, e)));
			return t;
		}

		internal static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration) =>
			Make(target, get, set, end, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b);

		internal static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
			Make(target, get, set, end, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b);

		internal static Tweener Colour(object target, Func<Color> get, Action<Color> set, Color end, float duration) =>
			Make(target, get, set, end, duration, (a, b, e) => new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e),
				(a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));

		internal static Tweener Alpha(object target, Func<Color> get, Action<Color> set, float end, float duration) =>
			Float(target, () => get().a, a => { var c = get(); set(new Color(c.r, c.g, c.b, a)); }, end, duration);

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
			Float(null, () => getter(), x => setter(x), endValue, duration);

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
			Colour(null, () => getter(), x => setter(x), endValue, duration);

		public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
			Alpha(null, () => getter(), x => setter(x), endValue, duration);

		public static int Kill(object targetOrId, bool complete = false)
		{
			int n = 0;
			foreach (var t in tweens.ToArray())
				if (t.active && ReferenceEquals(t.target, targetOrId))
				{
					t.Kill(complete);
					n++;
				}
			return n;
		}

		public static bool IsTweening(object targetOrId) => tweens.Exists(t => t.active && ReferenceEquals(t.target, targetOrId));

		/// <summary>
		/// The body is empty, so nothing is reserved here, unlike DOTween, which sets the starting
		/// capacity of its tween pools.
		/// </summary>
		public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }

		internal static float Evaluate(Ease ease, float t)
		{
			const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1;
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
				case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2);
				case Ease.InOutSine: return -(MathF.Cos(MathF.PI * t) - 1) / 2;
				case Ease.InBack: return c3 * t * t * t - c1 * t * t;
				case Ease.OutBack: return 1 + c3 * MathF.Pow(t - 1, 3) + c1 * MathF.Pow(t - 1, 2);
				case Ease.InOutBack:
					return t < 0.5f
						? MathF.Pow(2 * t, 2) * ((c2 + 1) * 2 * t - c2) / 2
						: (MathF.Pow(2 * t - 2, 2) * ((c2 + 1) * (2 * t - 2) + c2) + 2) / 2;
				case Ease.InBounce: return 1 - OutBounce(1 - t);
				case Ease.OutBounce: return OutBounce(t);
				case Ease.InOutBounce: return t < 0.5f ? (1 - OutBounce(1 - 2 * t)) / 2 : (1 + OutBounce(2 * t - 1)) / 2;
				case Ease.InOutCirc:
					return t < 0.5f
						? (1 - MathF.Sqrt(1 - MathF.Pow(2 * t, 2))) / 2
						: (MathF.Sqrt(1 - MathF.Pow(-2 * t + 2, 2)) + 1) / 2;
				default: return 1 - (1 - t) * (1 - t);
			}
		}

		static float OutBounce(float t)
		{
			const float n1 = 7.5625f, d1 = 2.75f;
			if (t < 1 / d1) return n1 * t * t;
			if (t < 2 / d1) return n1 * (t -= 1.5f / d1) * t + 0.75f;
			if (t < 2.5f / d1) return n1 * (t -= 2.25f / d1) * t + 0.9375f;
			return n1 * (t -= 2.625f / d1) * t + 0.984375f;
		}
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			var t = DOTween.Add(null, 0, null, null);
			t.delay = delay;
			t.unscaled = ignoreTimeScale;
			t.onComplete = callback;
			return t;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false) => t?.Kill(complete);
	}

	public static class ShortcutExtensions
	{
		static Vector3 With(Vector3 v, int axis, float value)
		{
			if (axis == 0) v.x = value; else v.y = value;
			return v;
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
			DOTween.Vector(target, () => target.position, v => target.position = v, endValue, duration);

		public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
			DOTween.Float(target, () => target.position.x, x => target.position = With(target.position, 0, x), endValue, duration);

		public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
			DOTween.Float(target, () => target.position.y, y => target.position = With(target.position, 1, y), endValue, duration);

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
			DOTween.Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
			DOTween.Float(target, () => target.localPosition.x, x => target.localPosition = With(target.localPosition, 0, snapping ? MathF.Round(x) : x), endValue, duration);

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
			DOTween.Float(target, () => target.localPosition.y, y => target.localPosition = With(target.localPosition, 1, y), endValue, duration);

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
			DOTween.Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);

		public static Tweener DOScale(this Transform target, float endValue, float duration) =>
			target.DOScale(new Vector3(endValue, endValue, endValue), duration);

		// Fast turns each axis the short way round; FastBeyond360 goes the whole given angle.
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Vector3 from = default, change = default;
			Tweener t = null;
			t = DOTween.Add(target, duration, () =>
			{
				from = target.localEulerAngles;
				change = t.relative ? endValue : endValue - from;
				if (mode == RotateMode.Fast && !t.relative)
					change = new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
			}, e => target.localEulerAngles = from + change * e);
			return t;
		}

		static float Shortest(float a)
		{
			a %= 360;
			return a > 180 ? a - 360 : a < -180 ? a + 360 : a;
		}

		// A Catmull-Rom path from the current position through the waypoints.
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode = PathMode.Full3D, int resolution = 10)
		{
			var p = new List<Vector3>();
			// Each stretch between two points gets an equal share of the time, whatever its
			// length, and resolution and pathMode are ignored; DOTween instead moves along the
			// path at constant speed, measuring the path's length at the given resolution.
			return DOTween.Add(target, duration, () => { p.Add(target.position); p.AddRange(path); }, e =>
			{
				int n = p.Count - 1;
				if (n == 0 || e >= 1) { target.position = p[n]; return; }
				if (e <= 0) { target.position = p[0]; return; }
				float f = e * n;
				int i = (int)f;
				float u = f - i;
				Vector3 a = p[Math.Max(i - 1, 0)], b = p[i], c = p[i + 1], d = p[Math.Min(i + 2, n)];
				target.position = 0.5f * (2 * b + (c - a) * u + (2 * a - 5 * b + 4 * c - d) * (u * u) + (3 * b - a - 3 * c + d) * (u * u * u));
			});
		}

		// Shakes wobble around the start and end where they started.
		static Tweener Shake(Transform target, Func<Vector3> get, Action<Vector3> set, float duration, Vector3 strength, int vibrato)
		{
			Vector3 from = default;
			var t = DOTween.Add(target, duration, () => from = get(), e =>
			{
				float f = e - MathF.Floor(e);
				set(e >= 1 && f == 0 ? from : from + strength * (MathF.Sin(f * vibrato * 2 * MathF.PI) * (1 - f)));
			});
			t.ease = Ease.Linear;
			return t;
		}

		public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10, float randomness = 90) =>
			target.DOShakeRotation(duration, new Vector3(strength, strength, strength), vibrato, randomness);

		/// <summary>
		/// randomness and fadeOut are ignored: the shake here is a sine along strength that always
		/// fades to zero and is the same on every run, while DOTween picks random directions within
		/// randomness and keeps full strength when fadeOut is false.
		/// </summary>
		public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
			Shake(target, () => target.localEulerAngles, v => target.localEulerAngles = v, duration, strength, vibrato);

		/// <summary>
		/// As with the rotation shake, randomness and fadeOut have no effect here, unlike in
		/// DOTween.
		/// </summary>
		public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
			Shake(target, () => target.localScale, v => target.localScale = v, duration, new Vector3(strength, strength, strength), vibrato);

		public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
	}

	public static class DOTweenModuleUI
	{
		public static Tweener DOFade(this Image target, float endValue, float duration) =>
			DOTween.Alpha(target, () => target.color, c => target.color = c, endValue, duration);

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
			DOTween.Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
			DOTween.Vector(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
			DOTween.Float(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);
	}

	public static class DOTweenModuleSprite
	{
		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
			DOTween.Alpha(target, () => target.color, c => target.color = c, endValue, duration);

		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
			DOTween.Colour(target, () => target.color, c => target.color = c, endValue, duration);
	}

	public static class ShortcutExtensionsTMPText
	{
		public static Tweener DOMaxVisibleCharacters(this TMP_Text target, int endValue, float duration) =>
			DOTween.Float(target, () => target.maxVisibleCharacters, v => target.maxVisibleCharacters = (int)MathF.Round(v), endValue, duration);
	}
}
