/*
 * Static helpers that create a GameObject with a component and destroy objects by name, by
 * component type, or through a component's GameObject.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    public static class ObjectHelper
    {
        public static T Instantiate<T>(string name)
            where T : Component
        {
            var go = new GameObject(name);
            go.AddComponent<T>();
            return go.GetComponent<T>();
        }
        
        public static void Destroy(string name)
        {
            // GameObject.Find sees only active objects and returns the first one with that name.
            var child = GameObject.Find(name);
            if (child != null)
                UnityEngine.Object.Destroy(child);
        }

        public static void DestroyAllActive<T>()
            where T : Component
        {
            // Finds only active objects. Destroying each result removes that component, not its
            // GameObject.
            UnityEngine.Object.FindObjectsOfType<T>().Do(UnityEngine.Object.Destroy);
        }

        public static void DestroyGO(this Component thiz)
        {
            UnityEngine.Object.Destroy(thiz.gameObject);
        }

        public static void DestroyGO(this Component thiz, float delay)
        {
            UnityEngine.Object.Destroy(thiz.gameObject, delay);
        }
    }
}
