/*
 * Caches a string PlayerPrefs entry and exposes its key. It is loaded once, with the default used
 * when the key is absent; Set writes only a different string, and Delete resets to the default and
 * removes the key.
 */
using UnityEngine;

namespace Solitaire
{
    public class PrefCacheString
    {
        readonly string _key;
        string _defaultValue;
        string _cachedValue;

        public PrefCacheString(string key, string defaultValue)
        {
            _key = key;
            _defaultValue = defaultValue;
            _cachedValue = PlayerPrefs.GetString(_key, _defaultValue);
        }

        public string Key { get { return _key; } }

        public string Get()
        {
            return _cachedValue;
        }

        public void Set(string value)
        {
            // String == compares contents, so setting an equal string skips the write.
            if (_cachedValue == value)
                return;

            PlayerPrefs.SetString(_key, value);
            _cachedValue = value;
        }

        public void Delete()
        {
            _cachedValue = _defaultValue;
            PlayerPrefs.DeleteKey(_key);
        }

        public static implicit operator string(PrefCacheString thiz) { return thiz.Get(); }
    }
}
