/*
 * Tracks the newest client version reported by the server and whether it is newer than the running
 * client. FetchLatestVersionIfNeeded asks the server at most once an hour and stores both the
 * response text and the fetch time in prefs. HasUpdate compares that stored text against
 * Version.Client.
 */
using System;

namespace Solitaire.ServerApi
{
	public static class Check
	{
		private const string _apiLatestVersion = "client_version?os=android";


		private static PrefCacheLong _latestVersionCheckTime = new PrefCacheLong("ServerApi_LatestVersionCheckTime", 0);
		private static PrefCacheString _checkedLatestVersion = new PrefCacheString("ServerApi_LatestVersion", string.Empty);
		public static string CheckedLatestVersion { get { return _checkedLatestVersion; } }

		/// <summary>
		/// Returns true when first is lower than second. It uses System.Version order when both
		/// strings parse, so "1.9" &lt; "1.10", and falls back to ordinal string order otherwise,
		/// where "1.10" would sort before "1.9".
		/// </summary>
		private static bool IsSecondGreaterThan(string first, string second)
		{
			System.Version firstVersion, secondVersion;
			if (System.Version.TryParse (first, out firstVersion) && System.Version.TryParse (second, out secondVersion))
			{
				return firstVersion < secondVersion;
			}
			var result = string.Compare (first, second, StringComparison.Ordinal);
			return result < 0;
		}

		public static bool HasUpdate
		{
			get
			{
				if (string.IsNullOrEmpty (_checkedLatestVersion))
				{
					return false;
				}
				return IsSecondGreaterThan (Version.Client, _checkedLatestVersion);
			}
		}

		private static bool IsEnoughTimePassedToCheckLatestVersion()
		{
			// first time
			if (_latestVersionCheckTime == 0 )
			{
				return true;
			}

			var now = TimeHelper.UtcEpoch ();
			var nextCheckTime = _latestVersionCheckTime + TimeConst.HourInSec; // 1시간 단위로 체크

			return now > nextCheckTime;
		}

		public static void FetchLatestVersionIfNeeded()
		{
			if ( HasUpdate )
			{
				return;
			}

			if ( ! IsEnoughTimePassedToCheckLatestVersion () )
			{
				return;
			}

			// The check time is stored only on success, so a failed request is retried on the next
			// call rather than an hour later.
			Helper.Request (_apiLatestVersion, null, (result, www) =>
			{
				if (Net.IsSuccess (result))
				{
					_latestVersionCheckTime.Set (TimeHelper.UtcEpoch());
					_checkedLatestVersion.Set (www.text);
				}
			});
		}
	}
}
