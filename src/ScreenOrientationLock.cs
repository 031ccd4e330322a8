/*
 * Lets several callers hold a lock on screen auto-rotation, each by an integer key or by a Unity
 * object's instance ID. Auto-rotation to landscape and portrait is switched off when the shared
 * flag first turns true, and back on once a removal leaves it false.
 */
using System;
using System.Threading;
using UnityEngine;

namespace Solitaire
{
    public static class ScreenOrientationLock
    {
        public static bool IsLocked
        {
            get
            {
                return _lock;
            }
        }

        private static void SetAutoRotate(bool enable)
        {
            Screen.autorotateToLandscapeLeft = enable;
            Screen.autorotateToLandscapeRight = enable;
            Screen.autorotateToPortrait = enable;
        }

        public static void Lock(int key)
        {
            bool was = IsLocked;
            _lock.Set(key);
            // Rotation is disabled only on the false-to-true transition, so repeated locks leave
            // Screen alone.
            if (was == false && _lock)
            {
                SetAutoRotate(false);
            }
        }
        public static void Lock(UnityEngine.Object o)
        {
            Lock(o.GetInstanceID());
        }

        public static void Unlock(int key)
        {
            bool removed = _lock.TryRemove(key);
            // A key that was never locked removes nothing and changes no setting.
            if (removed && _lock == false)
            {
                SetAutoRotate(true);
            }
        }
        public static void Unlock(UnityEngine.Object o)
        {
            Unlock(o.GetInstanceID());
        }

        static SetFlag _lock = new SetFlag();
    }
}
