using System.Collections.Generic;
using GAF.Core;
using UnityEngine;

namespace Solitaire
{

    public static class CeremonyTextCache {
        // Cache around CeremonyTextDB.Load so each deck's text DB is loaded only once.
        public static void Clear() {
            _cache.Clear();
        }

        public static CeremonyTextDB TryLoad(DeckId deckId) {
            if (_cache.TryGetValue(deckId, out CeremonyTextDB cached))
                return cached;

            var loaded = CeremonyTextDB.Load(deckId);
            // Whatever Load returns is cached, so a failed or empty result is not retried until
            // Clear; if Load throws, nothing is stored.
            _cache.Add(deckId, loaded);
            return loaded;
        }

        static readonly Dictionary<DeckId, CeremonyTextDB> _cache = new Dictionary<DeckId, CeremonyTextDB>(16);
    }

    // GAFInternal implementation, for loading resources from the deck bundle.
    public class GAFDeckResourceFromBundle : GAFInternal.Core.GAFCustomResourceDelegate {
        public DeckId DeckId;

        public GAFDeckResourceFromBundle() {}

        public override GAFInternal.Assets.GAFTexturesResource Load(string resourceName) {
            // DeckId must be set before GAF calls Load, since the deck is looked up on every call.
            return R.DeckCache.Load(DeckId).LoadGAFResource(resourceName);
        }
    }
}
