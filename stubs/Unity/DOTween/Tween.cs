// Stand-in for DOTween's DG.Tweening.Tween and Tweener (a tween's settings and its position in time).
using System;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal object id;
		internal object target;
		internal float delay;
		internal float duration;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal float overshoot = DOTween.DefaultOvershoot;
		internal float period;
		internal bool isRelative;
		internal bool isIndependentUpdate;
		internal bool isPlaying = true;
		internal bool isActive = true;
		internal bool startupDone;
		internal float elapsed;
		internal TweenCallback onComplete;

		internal Tween()
		{
			DOTween.Add(this);
		}

		internal float FullDuration => delay + duration * Math.Max(loops, 1);

		// Moves the tween to `time` seconds after its creation (delay included); true once its last loop has ended.
		internal bool Goto(float time)
		{
			if (time < delay)
				return false;
			if (!startupDone)
			{
				startupDone = true;
				Startup();
			}
			var t = time - delay;
			var done = duration <= 0f || (loops >= 0 && t >= duration * loops);
			var loop = done ? Math.Max(loops, 1) - 1 : (int)(t / duration);
			GotoLoop(done ? duration : t - loop * duration, loop);
			return done;
		}

		internal abstract void Startup();
		internal abstract void GotoLoop(float position, int loop);
		internal abstract void Rewind();
	}

	public abstract class Tweener : Tween
	{
		internal override void GotoLoop(float position, int loop)
		{
			var p = duration > 0f ? position / duration : 1f;
			if (loopType == LoopType.Yoyo && loop % 2 == 1)
				p = 1f - p;
			var e = EaseCurves.Evaluate(ease, p, overshoot, period);
			if (loopType == LoopType.Incremental)
				e += loop;
			Apply(e);
		}

		internal override void Rewind()
		{
			if (startupDone)
				Apply(0f);
		}

		internal abstract void Apply(float eased);
	}
}
