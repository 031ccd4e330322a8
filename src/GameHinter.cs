/*
 * Coordinates hints for a GameManager. Each Update ticks a one-shot 3-second availability check
 * and a repeating 20-second auto hint. Both ask GameHeuristicSolver for the first recommendation
 * and report when there is none. Manual hints cycle through GameHintCache, and OnResultProcessed
 * resets timers, cache and animations so they are recomputed for the new board.
 */
using UnityEngine;

namespace Solitaire
{
    public class GameHinter
    {
        readonly GameManager _gm;
        /// <summary>
        /// The timers are structs held in fields so their countdowns change in place; a copy would
        /// lose each update.
        /// </summary>
        GameAvailableHintTimer _availableHintTimer;
        GameAutoHintTimer _autoHintTimer;
        readonly GameHintCache _cache;
        readonly GameHintAnimator _animator;

        public GameHinter(GameManager gm)
        {
            _gm = gm;
            _availableHintTimer = new GameAvailableHintTimer();
            _availableHintTimer.ResetShowTime(_gm);
            _autoHintTimer = new GameAutoHintTimer();
            _autoHintTimer.ResetShowTime(_gm);
            _cache = new GameHintCache();
            _animator = new GameHintAnimator(_gm.BoardRoot, _gm.InitDeckId);
        }

        public void Update()
        {
            if (_availableHintTimer.Update(_gm))
                CheckAvailableHint();
            if (_autoHintTimer.Update(_gm))
                AutoShowHint();
        }

        Command RecommendFirstHint()
        {
            return GameHeuristicSolver.RecommendCommand(_gm.Core, true);
        }

        void CheckAvailableHint()
        {
            var firstHint = RecommendFirstHint();
            if (firstHint == null)
            {
                _gm.RememberAndShowNoAvailableHint();
            }
        }

        void AutoShowHint()
        {
            var newCommand = RecommendFirstHint();
            if (newCommand != null)
            {
                _animator.Animate(_gm, newCommand);
            }
            else
            {
                _gm.RememberAndShowNoAvailableHint();
            }
        }

        public Command TryNext(out int idx, out int total)
        {
            var hint = _cache.TryNext(_gm.Core);
            idx = _cache.LastHintIdx;
            // Count is read after TryNext, which has already filled the cache.
            total = _cache.Count;
            return hint;
        }

        public void Animate(Command command)
        {
            _animator.Animate(_gm, command);
        }

        /// <summary>
        /// Without clearing the cache, TryNext would keep cycling hints for the previous board.
        /// </summary>
        public void OnResultProcessed()
        {
            _autoHintTimer.ResetShowTime(_gm);
            _availableHintTimer.ResetShowTime(_gm);
            _cache.ClearCache();
            _animator.StopAllAnimation();
        }
    }
}
