/*
 * Base class for components that redo their layout when the screen aspect changes.
 * SetScreenAspectDirty bumps a version shared by all handlers. Each handler's Update compares that
 * version with the one it last saw, and calls OnScreenAspectChange when the aspect differs from
 * the one it last applied or a forced bump has come since. The aspect is Wide when width exceeds
 * height, and Tall otherwise.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    public abstract class ScreenAspectHandler : MonoBehaviour
    {
        public static Action<ScreenAspect> BeforeScreenAspectChange;
        public static Action<ScreenAspect> AfterScreenAspectChange;

        static int _dirtyVersion;
        static int _forcedVersion;

        int _seenVersion;
        ScreenAspect? _applied;

        public static ScreenAspect Cur
        {
            get { return Screen.width > Screen.height ? ScreenAspect.Wide : ScreenAspect.Tall; }
        }

        public static bool IsTall()
        {
            return Cur == ScreenAspect.Tall;
        }

        public static bool IsWide()
        {
            return Cur == ScreenAspect.Wide;
        }

        public static void SetScreenAspectDirty(bool forceDirty)
        {
            _dirtyVersion++;
            if (forceDirty)
            {
                _forcedVersion = _dirtyVersion;
            }
        }

        protected virtual void Start()
        {
            // OnEnable runs before Start on the first enable, so this replaces its -1; a new
            // handler applies nothing until the next dirty bump.
            _seenVersion = _dirtyVersion;
        }

        protected virtual void OnEnable()
        {
            // On a later re-enable, -1 makes the next Update check the aspect. That pass counts as
            // unforced, so only an aspect different from the applied one triggers a change.
            _seenVersion = -1;
        }

        protected virtual void Update()
        {
            if (_seenVersion == _dirtyVersion)
            {
                return;
            }
            // Example: seen 3, forced 5, dirty 5 gives forced; seen -1 never gives forced.
            bool forced = _forcedVersion > _seenVersion && _seenVersion >= 0;
            _seenVersion = _dirtyVersion;
            if (forced || _applied != Cur)
            {
                ChangeScreenAspect(Cur);
            }
        }

        protected void ChangeScreenAspect(ScreenAspect aspect)
        {
            _applied = aspect;
            OnScreenAspectChange(aspect);
        }

        protected abstract void OnScreenAspectChange(ScreenAspect aspect);
    }
}
