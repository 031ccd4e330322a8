/*
 * Tracks which sound effects have been requested from the native sound pool, keyed by hash.
 * LoadAsync sends one load request per hash and marks it loaded at once, without waiting for the
 * pool. UnloadAll requests an unload for each tracked hash and then forgets them all.
 */
using System.Collections.Generic;
using ChristopherCreates.AndroidNativeAudio;

namespace Solitaire
{
    public class SELoader
    {
        private readonly HashSet<AudioHash> _loaded = new HashSet<AudioHash>();

        public void LoadAsync(AudioUrl url, bool warnLoading = true)
        {
            var hash = url.Hash;

            if (_loaded.Contains(hash))
            {
                return;
            }

            var path = SoundPathBuilder.Make(url);
            SoundPoolAsync.RequestLoad(path, hash);
            _loaded.Add(hash);
        }

        public void UnloadAll()
        {
            foreach (var hash in _loaded)
            {
                SoundPoolAsync.RequestUnload(hash);
            }
            _loaded.Clear();
        }
    }
}
