/*
 * Immediate-mode GUI helpers for debug panels built with GUILayout, so they must be called during
 * OnGUI. Toggle and TextField bind controls directly to PrefCacheBool and PrefCacheString. Grid
 * and Label dump collections as rows of text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    public static class GUIHelper
    {
        public static void BoldLabel(string label)
        {
            GUILayout.Label(label, new GUIStyle {fontStyle = FontStyle.Bold});
        }

        public static GUIStyle StyleTextColor(Color color)
        {
            return new GUIStyle {normal = {textColor = color}};
        }

        public static bool ButtonChar(string label)
        {
            return GUILayout.Button(label, GUILayout.Width(32));
        }

        public static void Toggle(PrefCacheBool pref)
        {
            // Uses the preference key as the label.
            Toggle(pref.Key, pref);
        }

        public static void Toggle(string label, PrefCacheBool pref)
        {
            // Passing pref where a bool is expected relies on PrefCacheBool converting to bool.
            // Set is called on every GUI pass, whether or not the value changed.
            pref.Set(GUILayout.Toggle(pref, label));
        }

        public static void Toggle(string label, ref bool value)
        {
            value = GUILayout.Toggle(value, label);
        }

        public static void Toggle(string label, Func<bool> getter, Action<bool> setter)
        {
            bool oldValue = getter();
            bool newValue = GUILayout.Toggle(oldValue, label);
            // Unlike the pref overload, this setter runs only when the user actually flips the
            // toggle.
            if (newValue != oldValue)
            {
                setter(newValue);
            }
        }

        public static void TextField(PrefCacheString pref, bool showLabel = false, bool showClearButton = true)
        {
            using (new GUILayout.HorizontalScope())
            {
                if (showLabel)
                {
                    BoldLabel(pref.Key);
                }

                pref.Set(GUILayout.TextField(pref));
                if (showClearButton && GUILayout.Button("X", GUILayout.Width(30)))
                {
                    // The X button deletes the stored preference instead of writing an empty
                    // string.
                    pref.Delete();
                }
            }
        }

        public static void Grid<K, V>(IEnumerable<KeyValuePair<K, V>> dict)
        {
            foreach (var pair in dict)
            {
                using (new GUILayout.HorizontalScope())
                {
                    GUILayout.Label(pair.Key.ToString());
                    GUILayout.Label(pair.Value.ToString());
                }
            }
        }

        public static void Label<T>(IList<T> list, string title, int? max)
        {
            GUILayout.Label(title, new GUIStyle {fontStyle = FontStyle.Bold});
            int count = list.Count;
            if (max != null)
            {
                count = Math.Min(count, max.Value);
            }

            // Lists the newest entries first: reverseI counts back from the last element. For
            // example, 5 items with max 3 show indices 4, 3 and 2; a null max shows all items.
            for (int reverseI = 0; reverseI < count; reverseI++)
            {
                GUILayout.Label(list[list.Count - reverseI - 1].ToString());
            }
        }
    }
}
