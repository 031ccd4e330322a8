/*
 * Parses a big-endian seed table into an array and serves deals from it. Random keys come from the
 * stored seeds, while each deal's cards are regenerated from its seed by DealGenerator instead of
 * being stored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    public class DealBinaryDB : DealDB
    {
        private readonly uint[] _seeds;

        public DealBinaryDB(DealGroup group, byte[] buf)
        {

            Group = group;
            if (buf == null) {
                Debug.LogError("buf is null");
                // A one-element array holds seed 0, so Count is 1 and RandomKey still returns a
                // key.
                _seeds = new uint[1];
                return;
            }

            var n = MakeShort(buf, 0);

            // The expected layout is a 2-byte count followed by 4 bytes per seed, so a count of 3
            // needs 14 bytes; on a mismatch the count comes from the length, e.g. 15 bytes give
            // (15 - 2) / 4 = 3, dropping the partial seed.
            if (buf.Length != n * 4 + 2) {
                Debug.LogError("seed num and buf not match");
                n = (ushort)((buf.Length - 2) / 4);
            }

            _seeds = new uint[n];

            for (var i = 0; i < n; i++) {
                _seeds[i] = MakeInt(buf, i * 4 + 2);
            }
        }

        public DealGroup Group { get; private set; }
         
        public int Count => _seeds.Length;

        public Deal Find(DealSeed seed)
        {
            var     key   = new DealKey(Group, seed);
            // Any seed yields a deal here, whether or not it is in _seeds.
            byte[]  cards = DealGenerator.Generate((uint)seed);
            return new Deal(key, cards);
        }

        public DealKey RandomKey()
        {
            DealSeed seed = (DealSeed)_seeds.Random();
            return new DealKey(Group, seed);
        }

        public IEnumerable<DealSeed> EachSeed()
        {
            for (var i = 0; i != _seeds.Length; i++) {
                yield return (DealSeed)_seeds[i];
            }
        }

        private static ushort MakeShort(byte[] bytes, int offset)
        {
            return (ushort)((bytes[offset] << 8) | bytes[offset + 1]);
        }

        private static uint MakeInt(byte[] bytes, int offset)
        {
            return ((uint)bytes[offset] << 24) |
                   ((uint)bytes[offset+ 1] << 16) |
                   ((uint)bytes[offset+ 2] << 8) |
                   ((uint)bytes[offset + 3]);
        }
    }
}
