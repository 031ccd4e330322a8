// Stand-in for DOTween's DG.Tweening.ShortcutExtensions (tweens of Transform, Camera and SpriteRenderer values).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static T On<T>(T tween, object target) where T : Tween
		{
			tween.target = target;
			return tween;
		}

		static TweenerCore<Vector3, Vector3, VectorOptions> Move(Transform target, Vector3 endValue, float duration, int axis)
			=> On(Plugs.Vector(() => target.position, x => target.position = x, endValue, duration, axis), target);

		static TweenerCore<Vector3, Vector3, VectorOptions> LocalMove(Transform target, Vector3 endValue, float duration, int axis)
			=> On(Plugs.Vector(() => target.localPosition, x => target.localPosition = x, endValue, duration, axis), target);

		static TweenerCore<Vector3, Vector3, VectorOptions> Scale(Transform target, Vector3 endValue, float duration, int axis)
			=> On(Plugs.Vector(() => target.localScale, x => target.localScale = x, endValue, duration, axis), target);

		public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

		/// <summary>
		/// The snapping argument is ignored here and in the other move and jump shortcuts of this
		/// class; in DOTween, true rounds every tweened value to whole numbers.
		/// </summary>
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
			=> Move(target, endValue, duration, -1);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
			=> Move(target, new Vector3(endValue, 0f, 0f), duration, 0);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
			=> Move(target, new Vector3(0f, endValue, 0f), duration, 1);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
			=> LocalMove(target, endValue, duration, -1);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
			=> LocalMove(target, new Vector3(endValue, 0f, 0f), duration, 0);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
			=> LocalMove(target, new Vector3(0f, endValue, 0f), duration, 1);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
			=> Scale(target, endValue, duration, -1);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
			=> Scale(target, new Vector3(endValue, endValue, endValue), duration, -1);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
			=> Scale(target, new Vector3(endValue, 0f, 0f), duration, 0);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
			=> Scale(target, new Vector3(0f, endValue, 0f), duration, 1);

		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			var tween = new TweenerCore<Quaternion, Vector3, QuaternionOptions>(() => target.localRotation, x => target.localRotation = x,
				endValue, duration, q => q.eulerAngles, (a, b, p) =>
				{
					if (mode == RotateMode.Fast)
						b = new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x), a.y + Mathf.DeltaAngle(a.y, b.y), a.z + Mathf.DeltaAngle(a.z, b.z));
					return Quaternion.Euler(Plugs.Lerp(a, b, p));
				}, Plugs.Add);
			tween.isRelative = mode == RotateMode.LocalAxisAdd;
			return On(tween, target);
		}

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
			=> Punch(() => target.localScale, x => target.localScale = x, punch, duration, vibrato, elasticity, target);

		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
			=> Punch(() => target.localEulerAngles, x => target.localEulerAngles = x, punch, duration, vibrato, elasticity, target);

		// Swings `vibrato` times around the start value by up to `punch`, dying out, and ends on the start value.
		static Tweener Punch(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity, Transform target)
		{
			var tween = new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, punch, duration, x => x, (a, b, p) =>
			{
				var swing = MathF.Sin(p * vibrato * MathF.PI) * (1f - p);
				return Plugs.Lerp(a, b, swing < 0f ? swing * elasticity : swing);
			}, Plugs.Add);
			tween.isRelative = true;
			tween.ease = Ease.Linear;
			return On(tween, target);
		}

		public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			var jump = new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.localPosition, x => target.localPosition = x,
				endValue, duration, x => x, (a, b, p) =>
				{
					var v = Plugs.Lerp(a, b, p);
					v.y += jumpPower * MathF.Abs(MathF.Sin(p * numJumps * MathF.PI));
					return v;
				}, Plugs.Add);
			jump.ease = Ease.Linear;
			return On(DOTween.Sequence().Append(jump), target);
		}

		public static TweenerCore<Color, Color, ColorOptions> DOColor(this Camera target, Color endValue, float duration)
			=> On(Plugs.Color(() => target.backgroundColor, x => target.backgroundColor = x, endValue, duration, false), target);

		public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
			=> On(Plugs.Color(() => target.color, x => target.color = x, new Color(0f, 0f, 0f, endValue), duration, true), target);
	}
}
