/*
 * Formats a count of seconds either as clock text or as text with unit letters; negative input
 * comes out as zero in both, as "00:00" or "0s".
 */
using System.Text;

namespace Solitaire
{
    public static class StringHelper
    {
        // "MM:SS", or "H:MM:SS" from an hour; seconds are whole, so roundUp changes nothing here
        public static string DisplayTime(this int seconds, bool roundUp = true)
        {
            if (seconds < 0)
                seconds = 0;

            int hours = seconds / TimeConst.HourInSec;
            // Minutes wrap at 60 because the hours part holds the rest: for 7325 seconds, 7325 /
            // 60 is 122, so minutes are 122 % 60 = 2 and secs are 5.
            int minutes = seconds / 60 % 60;
            int secs = seconds % 60;
            return hours > 0
                ? string.Format("{0}:{1:00}:{2:00}", hours, minutes, secs)
                : string.Format("{0:00}:{1:00}", minutes, secs);
        }

        // e.g. "1h 30m", "5m", "45s"
        public static string DisplayTimeWithUnit(int seconds)
        {
            if (seconds <= 0)
                return "0s";

            var sb = new StringBuilder();
            // Append drops any zero part and puts a space only between parts it writes, so minutes
            // 1 and seconds 0 give "1m" rather than "1m 0s".
            Append(sb, seconds / TimeConst.HourInSec, "h");
            Append(sb, seconds / 60 % 60, "m");
            Append(sb, seconds % 60, "s");
            return sb.ToString();
        }

        static void Append(StringBuilder sb, int value, string unit)
        {
            if (value == 0)
                return;
            if (sb.Length > 0)
                sb.Append(' ');
            sb.Append(value).Append(unit);
        }
    }
}
