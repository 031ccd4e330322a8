/*
 * Caches a float PlayerPrefs entry in memory. It is loaded once, with the default used when the
 * key is absent; Set writes only a value that differs, and Delete resets to the default and
 * removes the key.
 */
using UnityEngine;

namespace Solitaire
{
    public class PrefCacheFloat
    {
        readonly string _key;
        float _defaultValue;
        float _cachedValue;

        public PrefCacheFloat(string key, float defaultValue)
        {
            _key = key;
            _defaultValue = defaultValue;
            _cachedValue = PlayerPrefs.GetFloat(_key, _defaultValue);
        }

        public float Get()
        {
            return _cachedValue;
        }

        public void Set(float value)
        {
            // Exact float comparison, so any value that differs even slightly is written.
            if (_cachedValue == value)
                return;

            PlayerPrefs.SetFloat(_key, value);
            _cachedValue = value;
        }

        public void Delete()
        {
            _cachedValue = _defaultValue;
            PlayerPrefs.DeleteKey(_key);
        }

        public static implicit operator float(PrefCacheFloat thiz) { return thiz.Get(); }
    }
}
