/*
 * Caches a long in PlayerPrefs as an invariant-culture string, since PlayerPrefs stores only int,
 * float and string. It is read once, Set writes only when the value changes, and Delete resets to
 * the default and removes the key.
 */
using System.Globalization;
using UnityEngine;

namespace Solitaire
{
    public class PrefCacheLong
    {
        readonly string _key;
        long _defaultValue;
        long _cachedValue;

        public PrefCacheLong(string key, long defaultValue)
        {
            _key = key;
            _defaultValue = defaultValue;
            long value;
            // A missing key reads as an empty string, which fails to parse, so the default is
            // used; any text that is not an integer also falls back to the default.
            _cachedValue = long.TryParse(PlayerPrefs.GetString(_key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : _defaultValue;
        }

        public long Get()
        {
            return _cachedValue;
        }

        /// <summary>
        /// Invariant culture keeps the stored text the same on every device locale, so the
        /// constructor can parse it back.
        /// </summary>
        public void Set(long value)
        {
            if (_cachedValue == value)
                return;

            PlayerPrefs.SetString(_key, value.ToString(CultureInfo.InvariantCulture));
            _cachedValue = value;
        }

        public void Delete()
        {
            _cachedValue = _defaultValue;
            PlayerPrefs.DeleteKey(_key);
        }

        public static implicit operator long(PrefCacheLong thiz) { return thiz.Get(); }
    }
}
