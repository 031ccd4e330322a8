/*
 * Maps hashed string keys to integers read from CSV rows, with throwing and defaulting lookups.
 */
using System.Collections.Generic;

namespace Solitaire
{
    public class KeyValueDB
    {
        readonly Dictionary<int, int> _data;

        public KeyValueDB()
        {
            _data = new Dictionary<int, int>();
        }

        public KeyValueDB(CSVGrid grid)
        {
            // The grid must be non-null, each row's second column must parse as an int or
            // int.Parse throws, and a repeated key keeps the last row.
            _data = new Dictionary<int, int>(grid.Count);
            foreach (CSVRow row in grid)
            {
                _data[HashHelper.Hash(row[0])] = int.Parse(row[1]);
            }
        }

        public int this[string key]
        {
            get { return Get(key); }
        }

        public int this[int key]
        {
            get { return Get(key); }
        }

        int Get(string key)
        {
            return Get(HashHelper.Hash(key));
        }

        /// <summary>
        /// Throws KeyNotFoundException for an absent key, so use GetOrDefault when the key may be
        /// missing.
        /// </summary>
        int Get(int key)
        {
            return _data[key];
        }

        public int GetOrDefault(string key, int defaultValue = 0)
        {
            return GetOrDefault(HashHelper.Hash(key), defaultValue);
        }

        public int GetOrDefault(int key, int defaultValue = 0)
        {
            return _data.GetOrDefault(key, defaultValue);
        }
    }
}
