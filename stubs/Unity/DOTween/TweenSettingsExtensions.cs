// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions and TweenExtensions (chained settings and Play).
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween => t.SetEase(ease, DOTween.DefaultOvershoot, 0f);

		public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween => t.SetEase(ease, overshoot, 0f);

		public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
		{
			t.ease = ease;
			t.overshoot = amplitude;
			t.period = period;
			return t;
		}

		/// <summary>
		/// Applies even after the tween has started; in DOTween a started tween ignores SetDelay.
		/// </summary>
		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetRelative<T>(this T t) where T : Tween => t.SetRelative(true);

		public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
		{
			if (!t.startupDone)
				t.isRelative = isRelative;
			return t;
		}

		/// <summary>
		/// Likewise applies after start, where DOTween ignores SetLoops.
		/// </summary>
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			t.loops = loops == 0 ? 1 : loops;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loopType = loopType;
			return t.SetLoops(loops);
		}

		public static T SetId<T>(this T t, object objectId) where T : Tween
		{
			t.id = objectId;
			return t;
		}

		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.isIndependentUpdate = isIndependentUpdate;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween
		{
			t.isPlaying = true;
			return t;
		}
	}
}
