/*
 * Date and Unix-time helpers: days are counted by calendar date, not by elapsed hours, and epoch
 * seconds can be cast to int.
 */
using System;

namespace Solitaire
{
    public static class TimeHelper
    {
        static readonly TimeSpan _jstOffset = TimeSpan.FromHours(9);

        // today's date in Japan Standard Time (UTC+9)
        public static DateTime NowJustDate()
        {
            return (DateTime.UtcNow + _jstOffset).Date;
        }

        public static bool ExactlyOneDayPassed(DateTime now, DateTime last)
        {
            // Only the dates are compared, so 23:59 to 00:01 the next day counts as one day, and
            // 00:01 to 23:59 on the same day counts as zero.
            return (now.Date - last.Date).Days == 1;
        }

        public static long Epoch()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public static int UtcEpoch()
        {
            return (int)Epoch();
        }

        public static int UtcEpoch(DateTime dateTime)
        {
            // ToUniversalTime treats a DateTime of Unspecified Kind as local time.
            return (int)new DateTimeOffset(dateTime.ToUniversalTime()).ToUnixTimeSeconds();
        }
    }
}
