/*
 * Loads looping music tracks one at a time through the native music library, spacing the loads 1.4
 * seconds apart in real time. LoadAsync queues a URL unless it is already loaded or queued, and
 * starts a coroutine on Runner when none is running. The coroutine drains the queue and records
 * each returned player id by hash for Find.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ChristopherCreates.AndroidNativeAudio;

namespace Solitaire
{
    public class MusicLoader
    {
        private readonly Dictionary<AudioHash, int> _loaded;
        private readonly Queue<AudioUrl> _loading;
        private readonly WaitForSecondsRealtime _delay;
        private bool _isLoading;
        /// <summary>
        /// Only the first run waits once before its first load. For example, three URLs queued
        /// together on first use load at 1.4, 2.8 and 4.2 seconds.
        /// </summary>
        private bool _isFirstLoad = true;

        public MusicLoader()
        {
            _loaded = new Dictionary<AudioHash, int>(6);
            _loading = new Queue<AudioUrl>(6);
            _delay = new WaitForSecondsRealtime(1.4f);
        }

        public int Find(AudioHash hash)
        {
            int x;
            return _loaded.TryGetValue(hash, out x) ? x : SoundResourceManager.InvalidMusic;
        }
        
        public void LoadAsync(AudioUrl url, bool warnLoading = true)
        {
            var hash = url.Hash;

            if (_loaded.ContainsKey(hash))
            {
                return;
            }

            // Queue.Contains goes through the Equals override, so a match is by hash.
            if (_loading.Contains(url))
            {
                return;
            }

            _loading.Enqueue(url); // 로딩 큐에 추가.

            if (!_isLoading)
            {
                Runner.Inst.StartCoroutine(CoroutineLoad());
            }
        }

        private IEnumerator CoroutineLoad()
        {
            _isLoading = true;

            if (_isFirstLoad)
            {
                _isFirstLoad = false;
                yield return _delay;
            }

            while (_loading.NotEmpty())
            {
                DoLoad(_loading.Dequeue());
                yield return _delay;
            }

            _isLoading = false;
        }

        private void DoLoad(AudioUrl url)
        {
            var path = SoundPathBuilder.Make(url);
            var id = ANAMusic.load(path, autoPlay: false, isLooping: true, onComplete: null, seek: false);
            // A failed load (-1) is not recorded, so Find keeps returning InvalidMusic and a later
            // LoadAsync can retry it.
            if (id != -1)
            {
                _loaded.Add(url.Hash, id);
            }
        }

        public void UnloadAll()
        {
            foreach (var x in _loaded.Values)
            {
                ANAMusic.release(x);
            }
            _loaded.Clear();
        }
    }
}
