// Stand-in for Unity's UnityEngine.Coroutine and yield instructions (WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds) => _seconds = seconds;
	}

	/// <summary>
	/// Derives straight from YieldInstruction here, unlike Unity, where it is a
	/// CustomYieldInstruction polled through keepWaiting.
	/// </summary>
	public class WaitForSecondsRealtime : YieldInstruction
	{
		public float waitTime { get; set; }

		public WaitForSecondsRealtime(float time) => waitTime = time;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		internal readonly IEnumerator _routine;
		readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal bool _done;
		internal bool _endOfFrame;
		int _waitFrame;
		double _waitUntil;
		bool _realtime;
		Coroutine _waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			_owner = owner;
			_routine = routine;
			_stack.Push(routine);
		}

		internal bool Ready()
		{
			if (_done || _endOfFrame || Time.frameCount < _waitFrame)
				return false;
			if (_waitFor != null && !_waitFor._done)
				return false;
			return (_realtime ? Engine.UnscaledNow : Engine.Now) + 1e-5 >= _waitUntil;
		}

		internal void Resume()
		{
			_waitFor = null;
			_waitUntil = 0;
			_realtime = false;
			_endOfFrame = false;
			while (!_done)
			{
				var top = _stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					_done = true;
					return;
				}
				if (_done)
					return;
				if (!more)
				{
					_stack.Pop();
					if (_stack.Count == 0)
						_done = true;
					continue;
				}
				_waitFrame = Time.frameCount + 1;
				switch (top.Current)
				{
					case IEnumerator nested:
						_stack.Push(nested);
						continue;
					case WaitForSeconds w:
						_waitUntil = Engine.Now + w._seconds;
						break;
					case WaitForSecondsRealtime w:
						_realtime = true;
						_waitUntil = Engine.UnscaledNow + w.waitTime;
						break;
					case WaitForEndOfFrame _:
						_endOfFrame = true;
						break;
					case Coroutine c:
						_waitFor = c;
						_waitFrame = 0;
						break;
				}
				return;
			}
		}
	}
}
