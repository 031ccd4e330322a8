/*
 * Lazily caches the world and UI cameras and converts 2D points between their spaces through the
 * Project extension.
 */
using UnityEngine;

namespace Solitaire
{
    public static class GameCameras
    {
        private static Camera _world;
        public static Camera World
        {
            get
            {
                // Unity's overloaded null check is also true for a destroyed camera, so in that
                // case a fresh lookup replaces the cached one.
                if (_world == null)
                {
                    _world = Camera.main;
                }
                return _world;
            }
        }

        private static Camera _ui;
        public static Camera UI
        {
            get
            {
                if (_ui == null)
                {
                    _ui = UICamera.mainCamera;
                }
                return _ui;
            }
        }

        public static Vector2 UIToWorld(Vector2 value)
        {
            return UI.Project(World, value);
        }

        public static Vector2 WorldToUI(Vector2 value)
        {
            return World.Project(UI, value);
        }
    }
}
