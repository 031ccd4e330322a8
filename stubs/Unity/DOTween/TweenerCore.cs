// Stand-in for DOTween's DG.Tweening.Core.TweenerCore (a tween of one value between a start and an end).
using System;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Core
{
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		readonly DOGetter<T1> _getter;
		readonly DOSetter<T1> _setter;
		readonly Func<T1, T2> _read;
		readonly Func<T2, T2, float, T1> _valueAt;
		readonly Func<T2, T2, T2> _add;
		T2 _startValue;
		T2 _endValue;

		// read: the getter's value as the tweened type; valueAt(start, end, eased position): the value to set; add: for relative tweens
		internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
			Func<T1, T2> read, Func<T2, T2, float, T1> valueAt, Func<T2, T2, T2> add)
		{
			_getter = getter;
			_setter = setter;
			_endValue = endValue;
			this.duration = duration;
			_read = read;
			_valueAt = valueAt;
			_add = add;
		}

		internal override void Startup()
		{
			_startValue = _read(_getter());
			if (isRelative)
				_endValue = _add(_startValue, _endValue);
		}

		internal override void Apply(float eased) => _setter(_valueAt(_startValue, _endValue, eased));
	}
}
