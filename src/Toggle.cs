/*
 * Boolean state whose On and Off return true only when they change it, so repeats are no-ops; the
 * WithCheck variants also log a warning when nothing changed.
 */
using UnityEngine;

namespace Solitaire
{
	// bool のラッパー
	public struct Toggle
	{
		private bool _isOn;

		public bool On()
		{
			if (_isOn)
				return false;

			_isOn = true;

			return true;
		}

		public bool OnWithCheck()
		{
			var ret = On();
			if (ret == false)
				Debug.LogWarning("on again");

			return ret;
		}

		public bool Off()
		{
			if (_isOn == false)
				return false;

			_isOn = false;

			return true;
		}

		public bool OffWithCheck()
		{
			var ret = Off();
			if (ret == false)
				Debug.LogWarning("off before on");

			return ret;
		}

		public static implicit operator bool(Toggle thiz) { return thiz._isOn; }
	}
}
