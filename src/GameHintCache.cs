/*
 * Stores the full hint list from GameHeuristicSolver, with the availability check on, and hands
 * the hints out one at a time in a cycle until ClearCache drops them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    public class GameHintCache
    {
        readonly List<Command> _cache = new List<Command>(8);
        bool _isCached;

        public int LastHintIdx { get; private set; }

        public int Count
        {
            get
            {
                if (!_isCached)
                {
                    // Cache が呼ばれていない状態で count が使われている語
                    Debug.LogWarning("count before cache");
                }

                return _cache.Count;
            }
        }

        static IEnumerable<Command> FindHint(GameCore gc)
        {
            var solver = new GameHeuristicSolver(gc);
            return solver.Commands(true);
        }

        public void Cache(GameCore gc)
        {
            ClearCache();
            _isCached = true;
            _cache.AddRange(FindHint(gc));
        }

        /// <summary>
        /// Fills the cache on first use. After ClearCache the index is -1, so the first call
        /// returns hint 0, and with 3 hints calls return 0, 1, 2, 0. An empty list returns null and
        /// leaves the index at -1.
        /// </summary>
        public Command TryNext(GameCore gc)
        {
            if (!_isCached)
                Cache(gc);
            if (_cache.Empty())
                return null;
            LastHintIdx = (LastHintIdx + 1)%_cache.Count;
            return _cache[LastHintIdx];
        }

        public void ClearCache()
        {
            _isCached = false;
            _cache.Clear();
            LastHintIdx = -1;
        }
    }
}
