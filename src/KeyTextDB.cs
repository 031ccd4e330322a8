/*
 * Builds a lookup of text values from CSV rows, keyed by the hash of each row's first column, so a
 * string key and its precomputed hash find the same entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    public class KeyTextDB
    {
        /// <summary>
        /// Keys are hashes, not the strings themselves, so two keys with the same hash share one
        /// slot.
        /// </summary>
        readonly Dictionary<int, string> _data;

        public KeyTextDB(CSVGrid grid)
        {
            if (grid == null)
            {
                Debug.LogError("input grid is null");
                _data = new Dictionary<int, string>();
                return;
            }

            _data = new Dictionary<int, string>(grid.Count);
            foreach (CSVRow row in grid)
            {
                // Column 0 is the key and column 1 the text, and a repeated key keeps the last
                // row.
                _data[HashHelper.Hash(row[0])] = row[1];
            }
        }

        public string this[string key]
        {
            get { return Get(key); }
        }

        public string this[int key]
        {
            get { return Get(key); }
        }

        public bool Contains(int key)
        {
            return _data.ContainsKey(key);
        }

        public string Get(string key)
        {
            return Get(HashHelper.Hash(key));
        }

        /// <summary>
        /// Returns null when the key is absent, since TryGetValue leaves the out value at its
        /// default.
        /// </summary>
        public string Get(int key)
        {
            string value;
            TryGet(key, out value);
            return value;
        }

        public bool TryGet(int key, out string value)
        {
            return _data.TryGetValue(key, out value);
        }

        public bool TryGet(string key, out string value)
        {
            return TryGet(HashHelper.Hash(key), out value);
        }
    }
}
