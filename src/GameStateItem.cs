/*
 * Holds the enter, exit and update callbacks for one game state, with chainable helpers that adapt
 * simpler callbacks to the Enter signature. Every helper adds to the existing delegates instead of
 * replacing them, and the first-enter variants run only on the state's first entry.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace Solitaire
{
    public class GameStateItem
    {
        public Action<bool, object> Enter; // isFirst, arg
        public Action<GameState> Exit; // newState
        public Action Update;

        public GameStateItem AddEnter(Action<bool, object> callback) { Enter += callback; return this; }

        public GameStateItem SetEnter(Action<bool> callback)
        {
            return AddEnter((isFirst, _) => callback(isFirst));
        }
        /// <summary>
        /// isFirst comes from GameStateManager.Transit and is true only the first time the state is
        /// entered.
        /// </summary>
        public GameStateItem AddFirstEnter(Action<object> callback)
        {
            return AddEnter((isFirst, arg) =>
            {
                if (isFirst == false) return;
                callback(arg);
            });
        }
        public GameStateItem AddFirstEnter(Action callback)
        {
            return AddFirstEnter(_ => callback());
        }
        public GameStateItem AddExit(Action<GameState> callback) { Exit += callback; return this; }
        public GameStateItem AddExit(Action callback) { return AddExit(_ => callback()); }
        public GameStateItem AddUpdate(Action callback) { Update += callback; return this; }
    }
}
