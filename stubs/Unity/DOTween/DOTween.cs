// Stand-in for DOTween's DG.Tweening.DOTween (creates tweens, advances them every frame, kills them by target or id).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		internal const float DefaultOvershoot = 1.70158f;

		static readonly List<Tween> _tweens = new List<Tween>();

		static DOTween()
		{
			Engine.AfterUpdate += Update;
		}

		internal static void Add(Tween tween)
		{
			_tweens.Add(tween);
		}

		internal static void Remove(Tween tween)
		{
			tween.isActive = false;
			_tweens.Remove(tween);
		}

		static void Update()
		{
			foreach (var tween in _tweens.ToArray())
			{
				if (!tween.isActive || !tween.isPlaying)
					continue;
				if (tween.target is UnityEngine.Object target && target == null)
				{
					Remove(tween);
					continue;
				}
				tween.elapsed += tween.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
				try
				{
					if (tween.Goto(tween.elapsed))
					{
						Remove(tween);
						tween.onComplete?.Invoke();
					}
				}
				catch (Exception e)
				{
					Remove(tween);
					Debug.LogException(e);
				}
			}
		}

		public static Sequence Sequence() => new Sequence();

		public static int Kill(object targetOrId, bool complete = false)
		{
			if (targetOrId == null)
				return 0;
			var count = 0;
			foreach (var tween in _tweens.ToArray())
			{
				if (!tween.isActive || !(Equals(tween.id, targetOrId) || Equals(tween.target, targetOrId)))
					continue;
				count++;
				Remove(tween);
				if (complete && tween.loops >= 0)
				{
					tween.Goto(tween.FullDuration);
					tween.onComplete?.Invoke();
				}
			}
			return count;
		}

		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
			=> Plugs.Float(getter, setter, endValue, duration);

		public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
			=> Plugs.Color(getter, setter, endValue, duration, false);

		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
			=> Plugs.Float(() => startValue, setter, endValue, duration);
	}

	// The value types tweens move, and how they move between a start and an end.
	internal static class Plugs
	{
		internal static float Lerp(float a, float b, float p) => p == 1f ? b : a + (b - a) * p;

		internal static Vector3 Lerp(Vector3 a, Vector3 b, float p) => new Vector3(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.z, b.z, p));

		internal static Vector3 Add(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

		internal static TweenerCore<float, float, FloatOptions> Float(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
			=> new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, x => x, Lerp, (a, b) => a + b);

		internal static TweenerCore<Color, Color, ColorOptions> Color(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration, bool alphaOnly)
			=> new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration, x => x, (a, b, p) =>
			{
				var c = alphaOnly ? getter() : new Color(Lerp(a.r, b.r, p), Lerp(a.g, b.g, p), Lerp(a.b, b.b, p));
				c.a = Lerp(a.a, b.a, p);
				return c;
			}, (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));

		// axis: -1 for the whole vector, 0/1/2 to move only x/y/z (the other axes keep their current values)
		internal static TweenerCore<Vector3, Vector3, VectorOptions> Vector(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, int axis = -1)
			=> new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, x => x, (a, b, p) =>
			{
				var v = Lerp(a, b, p);
				if (axis < 0)
					return v;
				var current = getter();
				if (axis == 0) current.x = v.x;
				else if (axis == 1) current.y = v.y;
				else current.z = v.z;
				return current;
			}, Add);
	}
}
