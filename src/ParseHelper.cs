/*
 * String parsing extensions for ints, floats, int-encoded flags and enums, in throwing and
 * nullable forms.
 */
using UnityEngine;

namespace Solitaire
{
    public static class ParseHelper
    {
        /// <summary>
        /// Null or empty gives 0, but other non-numeric text still throws from int.Parse.
        /// </summary>
        public static int ParseInt(this string thiz) { return string.IsNullOrEmpty(thiz) ? 0 : int.Parse(thiz); }
        /// <summary>
        /// Only text parsing to 1 is true, so "0", "2" and empty are false.
        /// </summary>
        public static bool ParseIntBool(this string thiz) { return thiz.ParseInt() == 1; }
        public static int? TryParseInt(this string thiz)
        {
            if (string.IsNullOrEmpty(thiz))
                return null;

            int value;
            if (int.TryParse(thiz, out value))
                return value;

            return null;
        }

        /// <summary>
        /// Has no empty check, unlike ParseInt, and follows the current culture's number format.
        /// </summary>
        public static float ParseFloat(this string thiz) { return float.Parse(thiz); }
        /// <summary>
        /// Returns null for null, empty or unparsable text.
        /// </summary>
        public static float? TryParseFloat(this string thiz)
        {
            if (string.IsNullOrEmpty(thiz))
                return null;

            float value;
            if (float.TryParse(thiz, out value))
                return value;

            return null;
        }
        
        public static bool TryParseEnum<T>(this string thiz, out T value)
        {
            return EnumHelper.TryParse(thiz, out value);
        }
    }
}
