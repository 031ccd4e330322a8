// Stand-in for DOTween's easing functions (the eases the game uses, written plainly).
using System;

namespace DG.Tweening
{
	internal static class EaseCurves
	{
		internal static float Evaluate(Ease ease, float t, float overshoot, float period)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
				case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2f);
				case Ease.InOutSine: return 0.5f - 0.5f * MathF.Cos(t * MathF.PI);
				case Ease.InQuad: return t * t;
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
				case Ease.InBack: return t * t * ((overshoot + 1f) * t - overshoot);
				case Ease.OutBack:
					var u = t - 1f;
					return u * u * ((overshoot + 1f) * u + overshoot) + 1f;
				case Ease.OutElastic:
					if (t <= 0f || t >= 1f) return t;
					var p = period > 0f ? period : 0.3f;
					var a = Math.Max(overshoot, 1f);
					var s = p / (2f * MathF.PI) * MathF.Asin(1f / a);
					return a * MathF.Pow(2f, -10f * t) * MathF.Sin((t - s) * 2f * MathF.PI / p) + 1f;
				// Here period is ignored, while DOTween uses it as the power of the flash ease.
				case Ease.InOutFlash:
					// overshoot = number of flashes: an even count ends on the start value, an odd one on the end value
					var n = Math.Max(1, (int)MathF.Round(overshoot));
					var k = (int)(t * n);
					var f = t * n - k;
					return 0.5f - 0.5f * MathF.Cos(MathF.PI * (k % 2 == 0 ? f : 1f - f));
				default: return t * (2f - t);
			}
		}
	}
}
