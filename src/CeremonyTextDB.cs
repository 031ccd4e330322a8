/*
 * Groups text keys from a ceremony CSV by item id and returns one of them, resolved through a
 * TextLoader. Load builds a deck's instance and returns null when the CSV is absent; callers pick
 * an index with TryPickRandom and pass it back to Get with the same item id.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Solitaire
{
    public class CeremonyTextDB
    {
        private readonly Dictionary<string, List<string>> _map;
        private readonly TextLoader _texts;

        private CeremonyTextDB(CSVGrid grid, TextLoader texts)
        {
            // Column 0 holds the item id and column 1 a text key; rows that share an id append to
            // one list in file order.
            _map = new Dictionary<string, List<string>>(grid.Count / 5);
            for (int i = 0; i != grid.Count; ++i)
            {
                var row = grid[i];
                var itemId = row[0];
                var key = row[1];
                if (_map.ContainsKey(itemId))
                {
                    _map[itemId].Add(key);
                }
                else
                {
                    _map.Add(itemId, new List<string>(5) { key });
                }
            }

            _texts = texts;
        }

        public static CeremonyTextDB Load(DeckId deckId)
        {
            var deck = R.DeckCache.Load(deckId);

            const string csvName = "CeremonyMessages";
            var csv = deck.TryLoadCSV(csvName, "Text");
            if (csv == null) return null;

            var texts = new TextLoader(deckId.SerializeLower() + "_ceremony", true);
            return new CeremonyTextDB(csv, texts);
        }

        /// <summary>
        /// Returns a uniformly random index in [0, key count), or logs and returns -1 when the id
        /// is unknown.
        /// </summary>
        public int TryPickRandom(string itemId)
        {
            List<string> keys;
            if (_map.TryGetValue(itemId, out keys) == false)
            {
                Debug.LogError("text for itemId not found: " + itemId);
                return -1;
            }
            return UnityEngine.Random.Range(0, keys.Count);
        }

        /// <summary>
        /// Any failure, such as an unknown id or an index of -1 or past the end of the list, is
        /// logged and yields null instead of throwing.
        /// </summary>
        public string Get(string itemId, int idx)
        {
            try
            {
                return _texts.Get(_map[itemId][idx]);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }
    }
}
