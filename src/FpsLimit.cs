/*
 * Picks a target frame rate from two reference counts: 60 while any smooth request is open,
 * otherwise 12 while any thrift request is open, otherwise 30. FpsSmooth and FpsThrift each hold a
 * Toggle, so one instance adds at most one count and calls FpsLimit only on a real state change.
 */
using UnityEngine;

namespace Solitaire
{
	public struct FpsSmooth
	{
		private Toggle _toggle;
		public void On() { if (_toggle.On()) FpsLimit.SmoothOn(); }
		public void Off() { if (_toggle.Off()) FpsLimit.SmoothOff(); }
		public void OnWithCheck() { if (_toggle.OnWithCheck()) FpsLimit.SmoothOn(); }
		public void OffWithCheck() { if (_toggle.OffWithCheck()) FpsLimit.SmoothOff(); }
	}

	public struct FpsThrift
	{
		private Toggle _toggle;
		public void On() { if (_toggle.On()) FpsLimit.ThriftOn(); }
		public void Off() { if (_toggle.Off()) FpsLimit.ThriftOff(); }
		public void OnWithCheck() { if (_toggle.OnWithCheck()) FpsLimit.ThriftOn(); }
		public void OffWithCheck() { if (_toggle.OffWithCheck()) FpsLimit.ThriftOff(); }
	}

	public static class FpsLimit
	{
		// Unityのフレームレート制御
		// モバイル 20 - 30 (20 はスライドロックを見落とす可能性あり)
		// PC 60
		static private int _minFps;
		static private NotZeroCount _thrift;
		static private NotZeroCount _smooth;

		static FpsLimit()
		{
			_minFps = 30;
		}

		public static int Target { get { return _minFps; } }

		/// <summary>
		/// Inc and Dec return true only on a change to or from zero, so ReCal runs just when a
		/// count starts or stops mattering.
		/// </summary>
		public static void SmoothOn() { if (_smooth.Inc()) ReCal(); }
		public static void SmoothOff() { if (_smooth.Dec()) ReCal(); }

		public static void ThriftOn() { if (_thrift.Inc()) ReCal(); }
		public static void ThriftOff() { if (_thrift.Dec()) ReCal(); }

		static private void ReCal()
		{
			if (_smooth)
			{
				_minFps = 60;
				return;
			}

			if (_thrift)
			{
				_minFps = 12;
				return;
			}

			_minFps = 30;
		}
	}
}
