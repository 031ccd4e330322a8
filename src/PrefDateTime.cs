/*
 * Stores a date-time in PlayerPrefs as invariant text in a fixed format with second precision.
 * Unlike the PrefCache classes, it reads PlayerPrefs on every call and caches nothing.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Solitaire
{
    public class PrefDateTime
    {
        const string _format = "yyyy-MM-dd HH:mm:ss";

        readonly string _key;

        public PrefDateTime(string key)
        {
            _key = key;
        }

        public DateTime? TryGet()
        {
            DateTime value;
            // A missing key, or text not in exactly this format, gives null. A parsed value has
            // Kind Unspecified, and Set drops anything below a second.
            if (DateTime.TryParseExact(GetAsString(), _format, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
                return value;
            return null;
        }

        public void Set(DateTime value)
        {
            PlayerPrefs.SetString(_key, value.ToString(_format, CultureInfo.InvariantCulture));
        }

        public void Delete()
        {
            PlayerPrefs.DeleteKey(_key);
        }

        public string GetAsString()
        {
            return PlayerPrefs.HasKey(_key) ? PlayerPrefs.GetString(_key) : null;
        }

        public void SetWithString(string value)
        {
            // Null or empty text deletes the key. Any other text is stored without checking its
            // format, so TryGet may later return null for it.
            if (string.IsNullOrEmpty(value))
                Delete();
            else
                PlayerPrefs.SetString(_key, value);
        }
    }
}
