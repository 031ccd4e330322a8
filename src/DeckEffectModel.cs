/*
 * Serializable descriptions of winning-ceremony effects, kept in a ScriptableObject asset and
 * looked up by id. PrefabEffect places an instantiated prefab under a parent, and
 * WinningCeremonyEffect adds its own scale reduction and optional looping on top of that
 * placement; both return null when instantiation fails.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    [Serializable]
    public struct PrefabEffect
    {
        public string PrefabPath;
        public Vector2 Position;
        public Vector2 StartOffsetTall;
        public Vector2 MoveOffsetTall;
        public Vector2 StartOffsetWide;
        public Vector2 MoveOffsetWide;
        public float Scale;
        public float EndScaleWide;
        public bool Backward;
        public bool FixedScale;

        public GameObject Instantiate(GameObject prefab, Transform parent)
        {
            var instance = prefab.InstantiateToParent(parent);
            if (instance == null) return null;

            var tr = instance.transform;
            // Backward puts the instance at local z 1 instead of -1.
            tr.localPosition = Position.To3(Backward ? 1f : -1f);

            // A Scale of 0, the default for an unset float, leaves the prefab's own scale
            // untouched.
            if (Scale != 0f) // @HACK
            {
                tr.SetLocalScaleXY(Scale);
            }
            return instance;
        }
    }

    [Serializable]
    public class WinningCeremonyEffect
    {
        public string Id;
        public PrefabEffect Prefab;
        public float DelayTime;
        public float Duration;
        public bool Loop;
        public bool IgnoreFirework;
        public bool UseBGColor;
        public Color BGColor;
        public WinningCeremonyMessageAppearance MessageAppearance;

        public GameObject Instantiate(GameObject prefab, Transform parent)
        {
            var instance = Prefab.Instantiate(prefab, parent);
            if (instance == null) return null;

            // Scale
            var scale = instance.transform.localScale * 0.01f;
            scale.z = 1f;
            instance.transform.localScale = scale;

            // Loop
            if (Loop)
            {
                instance.AddComponent<GAFSimpleLoop>();
            }
            return instance;
        }
    }

    public class DeckEffectModel : ScriptableObject
    {
        public WinningCeremonyEffect[] WinningCeremony;

        /// <summary>
        /// Linear search that returns the first effect with a matching Id; when none matches it
        /// logs an error and returns null.
        /// </summary>
        public WinningCeremonyEffect FindWinningCeremony(string id)
        {
            foreach (var effect in WinningCeremony)
            {
                if (effect.Id == id) return effect;
            }

            Debug.LogError("find winning ceremony failed: " + id);
            return null;
        }
    }
}
