// Stand-in for DOTween's DG.Tweening.Sequence (tweens and callbacks placed on one timeline).
using System.Collections.Generic;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		sealed class Item
		{
			public float Start;
			public Tween Tween;
			public TweenCallback Callback;
			public bool Done;
		}

		readonly List<Item> _items = new List<Item>();
		float _lastAppendStart;
		int _loop;

		internal Sequence()
		{
			ease = Ease.Linear;
		}

		internal Sequence Add(float start, Tween tween, TweenCallback callback)
		{
			if (tween != null)
			{
				DOTween.Remove(tween);
				tween.isActive = true;
				if (tween.loops < 0)
					tween.loops = 1;
				if (start + tween.FullDuration > duration)
					duration = start + tween.FullDuration;
			}
			_items.Add(new Item { Start = start, Tween = tween, Callback = callback });
			return this;
		}

		public Sequence Append(Tween tween)
		{
			_lastAppendStart = duration;
			return Add(duration, tween, null);
		}

		public Sequence Join(Tween tween) => Add(_lastAppendStart, tween, null);

		public Sequence AppendInterval(float interval)
		{
			duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback) => Add(duration, null, callback);

		internal override void Startup()
		{
			if (isRelative)
				foreach (var item in _items)
					if (item.Tween != null)
						item.Tween.isRelative = true;
		}

		internal override void GotoLoop(float position, int loop)
		{
			for (; _loop < loop; _loop++)
			{
				Run(duration);
				Rewind();
			}
			if (ease != Ease.Linear && duration > 0f)
				position = System.Math.Clamp(EaseCurves.Evaluate(ease, position / duration, overshoot, period), 0f, 1f) * duration;
			Run(position);
		}

		void Run(float position)
		{
			for (var i = 0; i < _items.Count; i++)
			{
				var item = _items[i];
				if (item.Done || position < item.Start)
					continue;
				if (item.Tween == null)
				{
					item.Done = true;
					item.Callback?.Invoke();
				}
				else if (item.Done = item.Tween.Goto(position - item.Start))
				{
					item.Tween.onComplete?.Invoke();
				}
			}
		}

		internal override void Rewind()
		{
			for (var i = _items.Count - 1; i >= 0; i--)
			{
				_items[i].Done = false;
				_items[i].Tween?.Rewind();
			}
		}
	}
}
