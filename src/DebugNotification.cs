/*
 * Provides DEBUG-only shortcuts that forward a message to the three-argument Show, in white at
 * Info level or in red at Error level. The compiler drops calls to the two shortcuts when DEBUG is
 * undefined.
 */
using System.Diagnostics;
using UnityEngine;

namespace Solitaire
{
    public static class DebugNotification
    {
        public enum Level
        {
            Info,
            Warn,
            Error
        }

        [Conditional("DEBUG")]
        public static void Show(string message)
        {
            Show(message, Color.white, Level.Info);
        }

        [Conditional("DEBUG")]
        public static void ShowError(string message)
        {
            Show(message, Color.red, Level.Error);
        }

        public static void Show(string message, Color color, Level level)
        {
        }
    }
}
