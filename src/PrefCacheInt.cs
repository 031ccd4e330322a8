/*
 * Caches an int PlayerPrefs entry in memory. It is read once at construction, with the default
 * used when the key is absent; Set saves only on a change, and Delete resets to the default and
 * removes the key.
 */
using UnityEngine;

namespace Solitaire
{
    public class PrefCacheInt
    {
        readonly string _key;
        int _defaultValue;
        int _cachedValue;

        public PrefCacheInt(string key, int defaultValue)
        {
            _key = key;
            _defaultValue = defaultValue;
            _cachedValue = PlayerPrefs.GetInt(_key, _defaultValue);
        }

        public int Get()
        {
            return _cachedValue;
        }

        public void Set(int value)
        {
            if (_cachedValue == value)
                return;

            PlayerPrefs.SetInt(_key, value);
            _cachedValue = value;
        }

        public void Inc()
        {
            // Inc and Dec both go through Set, so each step is written to PlayerPrefs at once.
            Set(_cachedValue + 1);
        }

        public void Dec()
        {
            Set(_cachedValue - 1);
        }

        public void Delete()
        {
            _cachedValue = _defaultValue;
            PlayerPrefs.DeleteKey(_key);
        }

        public static implicit operator int(PrefCacheInt thiz) { return thiz.Get(); }
    }
}
