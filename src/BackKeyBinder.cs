/*
 * Keeps a stack of back-key handlers keyed by Unity instance ID. When Escape, which is the Android
 * back button in Unity, is pressed, only the most recently pushed handler runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Solitaire
{
    /// <summary>
    /// 안드로이드 기기의 뒤로가기 버튼 처리
    /// </summary>
    public static class BackKeyBinder
    {
        private static readonly List<Pair<int, Action>> _callbacks = new List<Pair<int, Action>>(8);

        public static void Update()
        {
            // 백버튼
            if (!Input.GetKeyDown(KeyCode.Escape)) return;
            
            if (_callbacks.Empty()) return;

            // Only the last entry fires; earlier entries wait until it is erased.
            var callback = _callbacks[_callbacks.Count - 1].B;
            callback();
        }

        public static void Push(int key, Action callback)
        {
            _callbacks.Add(PairHelper.Make(key, callback));
        }

        public static void Push(Object obj, Action callback)
        {
            Push(obj.GetInstanceID(), callback);
        }

        public static void PushDoNothing(Object obj)
        {
            Push(obj, () => { });
        }

        /// <summary>
        /// With one entry, the list is cleared only if that entry's key matches. Otherwise,
        /// including when the list is empty, RemoveLast is given a key-matching predicate.
        /// </summary>
        private static void JustErase(int key)
        {
            if (_callbacks.Count == 1)
            {
                if (_callbacks[0].A == key)
                {
                    _callbacks.Clear();
                }
            }
            else
            {
                _callbacks.RemoveLast(x => x.A == key);
            }
        }

        public static void Erase(int key)
        {
            JustErase(key);
        }

        public static void Erase(Object obj)
        {
            Erase(obj.GetInstanceID());
        }

        /// <summary>
        /// Behaves the same as Erase, because both go through JustErase.
        /// </summary>
        public static void TryErase(Object obj)
        {
            JustErase(obj.GetInstanceID());
        }
    }
}
