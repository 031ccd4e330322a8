/*
 * Keeps an enum setting in PlayerPrefs as an int. It is read once at construction and cached; Get
 * returns the cache, Set writes only when the value changes, and Delete restores the default and
 * removes the key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    public class PrefCacheEnum<T> where T : struct
    {
        readonly string _key;
        T _defaultValue;
        T _cachedValue;

        public PrefCacheEnum(string key, T defaultValue)
        {
            _key = key;
            _defaultValue = defaultValue;
            // A stored int that matches no member of T is still converted, because Enum.ToObject
            // does not check that the value is defined.
            _cachedValue = PlayerPrefs.HasKey(_key) ? (T)Enum.ToObject(typeof(T), PlayerPrefs.GetInt(_key)) : _defaultValue;
        }

        public T Get()
        {
            return _cachedValue;
        }

        public void Set(T value)
        {
            if (EqualityComparer<T>.Default.Equals(_cachedValue, value))
                return;

            PlayerPrefs.SetInt(_key, Convert.ToInt32(value));
            _cachedValue = value;
        }

        public void Delete()
        {
            _cachedValue = _defaultValue;
            PlayerPrefs.DeleteKey(_key);
        }

        public static implicit operator T(PrefCacheEnum<T> thiz) { return thiz.Get(); }
    }
}
