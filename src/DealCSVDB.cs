/*
 * Builds an in-memory deal table from the CSV rows whose first column equals one group name,
 * keeping each deal under its seed plus an array of the seeds for lookup by position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    public class DealCSVDB : DealDB
    {
        private readonly Dictionary<DealSeed, Deal> _datas;
        private readonly DealSeed[]                 _seeds;

        public DealCSVDB(CSVGrid grid, string group)
        {
            Group  = DealHelper.MakeGroup(group);
            _datas = new Dictionary<DealSeed, Deal>(grid.Count);

            foreach (CSVRow row in grid) {
                if (row[0] != group) continue;

                Deal deal = Build(row, Group);
                // Add throws if two rows of this group share a seed.
                _datas.Add(deal.Key.Seed, deal);
            }

            _seeds = _datas.Keys.ToArray();
        }

        public DealGroup Group { get; private set; }

        public int Count => _seeds.Length;

        public Deal Find(DealSeed seed)
        {
            return _datas.GetOrDefault(seed, null);
        }
        
        public DealKey KeyForIdx(int idx)
        {
            // An out-of-range index is logged and replaced by 0, so the first seed's key is
            // returned instead.
            if (idx < 0 || idx >= _seeds.Length) {
                Debug.LogError($"index out of range: {idx}");
                idx = 0;
            }
            return new DealKey(Group, _seeds[idx]);
        }

        public static Deal Build(CSVRow row, DealGroup group)
        {
            // Column 1 must parse as an int, or int.Parse throws; column 2 holds the card
            // sequence.
            var seed = (DealSeed)int.Parse(row[1]);
            var key  = new DealKey(group, seed);
            return new Deal(key, ParseSeq(row[2]));
        }

        private static byte[] ParseSeq(string seq)
        {
            // Each card takes two characters, suit then rank, so the string needs at least 104
            // characters for 52 cards.
            var result = new byte[52];
            for (var i = 0; i != 52; i++) {
                var suit  = CardHelper.ParseSuit(seq[2* i]);
                var rank  = CardHelper.ParseRank(seq[2 * i + 1]);
                result[i] = new CardKey(rank, suit).Value;
            }

            return result;
        }
    }
}
