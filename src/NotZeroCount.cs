/*
 * Counter that reports zero crossings: Inc is true on 0→1, Dec true on 1→0, and Dec at 0 logs an
 * error and changes nothing; as bool, nonzero is true.
 */
using UnityEngine;

namespace Solitaire
{
	// 0 かどうか判定できるだけのカウンタ
	public struct NotZeroCount
	{
		private int _count;

		public bool Inc() { return (_count = _count + 1) == 1; }

		public bool Dec()
		{
			if (_count <= 0)
			{
				Debug.LogError("count less than 0.");
				return false;
			}

			return (_count = _count - 1) == 0;
		}

		public override string ToString() { return _count.ToString(); }

		public static implicit operator bool(NotZeroCount thiz) { return thiz._count != 0; }
	}
}
