/*
 * Generic enum utilities: flag tests, listing values, converting to int, a string hash cast to an
 * enum, and name parsing with a fallback value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Solitaire
{
    public static class EnumHelper
    {
        [Conditional("DEBUG")]
        public static void AssertEnum<T>()
        {
        }

        public static bool Has<T>(this Enum thiz, T val)
        {
            ulong check = Convert.ToUInt64(val);
            // True when every bit of val is set in thiz. With thiz 0b0110, val 0b0100 passes and
            // 0b0101 fails; a val of 0 always passes.
            return (Convert.ToUInt64(thiz) & check) == check;
        }

        public static bool NotHas<T>(this Enum thiz, T val)
        {
            return !Has(thiz, val);
        }

        public static IEnumerable<T> GetValues<T>()
        {
            // Enum.GetValues returns a T[] at runtime, so this cast succeeds.
            return (IEnumerable<T>)Enum.GetValues(typeof(T));
        }

        public static int ToInt<T>(T val)
        {
            return Convert.ToInt32(val);
        }

        public static T Hash<T>(string str)
        {
            int ret = (int)(Djb2.Hash(str) & 0x7fffffff);
            // Masking the sign bit keeps the hash non-negative. Unboxing through object works when
            // T is int or an enum whose base type is int.
            return (T)(object)ret;
        }

        public static bool TryParse<T>(string str, out T ret)
        {
            if (string.IsNullOrEmpty(str))
            {
                ret = default(T);
                return false;
            }

            // IsDefined matches names exactly, so a name with different case or a comma-joined
            // name returns false even though Parse ignores case.
            if (Enum.IsDefined(typeof(T), str))
            {
                ret = (T)Enum.Parse(typeof(T), str, true);
                return true;
            }

            ret = default(T);
            return false;
        }

        public static T ParseOrDefault<T>(string str, T defaultValue = default(T))
        {
            T temp;
            return TryParse(str, out temp) ? temp : defaultValue;
        }
    }
}
