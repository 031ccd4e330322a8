/*
 * Boolean preference that reads storage once at construction and then serves reads from memory.
 * Set writes through only when the value changes, and Delete removes the key and restores the
 * default in memory.
 */
using UnityEngine;

namespace Solitaire
{
    public class PrefCacheBool
    {
        readonly string _key;
        bool _defaultValue;
        /// <summary>
        /// Storage is read only in the constructor, so later writes by other code are not seen
        /// here.
        /// </summary>
        bool _cachedValue;

        public PrefCacheBool(string key, bool defaultValue = false)
        {
            _key = key;
            _defaultValue = defaultValue;
            _cachedValue = PrefHelper.GetBool(_key, _defaultValue);
        }

        public string Key { get { return _key; } }

        public bool Get()
        {
            return _cachedValue;
        }

        public void Set(bool value)
        {
            if (_cachedValue == value)
                return;

            PrefHelper.SetBool(_key, value);
            _cachedValue = value;
        }

        public void Delete()
        {
            _cachedValue = _defaultValue;
            PlayerPrefs.DeleteKey(_key);
        }

        /// <summary>
        /// Lets an instance be used directly as a bool, giving the cached value.
        /// </summary>
        public static implicit operator bool(PrefCacheBool thiz) { return thiz.Get(); }
    }
}
