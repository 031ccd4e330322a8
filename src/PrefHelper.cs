/*
 * Keeps booleans in PlayerPrefs as the integers 1 and 0; reading counts any nonzero stored value
 * as true, and a missing key yields the default.
 */
using UnityEngine;

namespace Solitaire
{
    public static class PrefHelper
    {
        public static bool GetBool(string key, bool defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public static void Delete(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }
    }
}
