/*
 * Runs a small state machine over GameState values, with one registered GameStateItem per state in
 * a fixed array of eight slots indexed by the enum's integer value. Every transition goes through
 * Transit, which calls the old state's exit callbacks, records the previous state, calls the new
 * state's enter callbacks with a first-entry flag, and then notifies AfterChanged. The public
 * commands add checks on the current state, such as refusing to pause after the game has ended and
 * resuming only from Pause. A state must be registered before it is entered or updated, because
 * Cur() reads its slot directly.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// CastOrDefault maps null to the shared Default, whose ShowPanel is true; a non-null argument
    /// of another type throws InvalidCastException.
    /// </summary>
    public class GameStatePauseArg
    {
        public static GameStatePauseArg CastOrDefault(object o)
        {
            return o != null ? (GameStatePauseArg)o : Default;
        }

        public static readonly GameStatePauseArg Default = new GameStatePauseArg();

        public bool ShowPanel = true;
    }

    public class GameStateManager
    {
        /// <summary>
        /// Enum values must stay below 8 to index the state and entered-flag arrays.
        /// </summary>
        private const int _maxState = 8;

        private readonly GameStateItem[] _states = new GameStateItem[_maxState];
        private readonly bool[] _enteredStates = new bool[_maxState];

        private GameState _state;
        public GameState State => _state;
        public Action<GameState, GameState> AfterChanged;
        /// <summary>
        /// Starts out of range, so the first transition reports -1 as the previous state.
        /// </summary>
        private GameState _prevState = (GameState)(-1); // invalid State

        ///
        /// API
        ///
        public bool IsNot(GameState checkState) { return !IsState(checkState); }
        public bool IsState(GameState checkState) { return State == checkState; }
        public bool AnyState(GameState s1, GameState s2) { return IsState(s1) || IsState(s2); }
        public bool IsPlay() { return IsState(GameState.Play); }


        ///
        /// Regist
        ///
        public void Regist(GameState state, GameStateItem stateItem) { _states[(int)state] = stateItem; }
        public GameStateItem Regist(GameState state)
        {
            GameStateItem stateItem = new GameStateItem();
            _states[(int)state] = stateItem;
            return stateItem;
        }

        public GameStateItem Get(GameState state) { return _states[(int)state]; }
        public GameStateItem Cur() { return Get(_state); }

        ///
        /// Update
        ///
        public void Update()
        {
            Cur().Update.CheckAndCall();
        }

        ///
        /// Transit
        ///
        private void Transit(GameState newState, object arg = null)
        {
            if (_state == newState)
            {
                Debug.LogError("State Same! : " + newState);
                return;
            }

            Cur().Exit.CheckAndCall(newState);

            _prevState = _state;
            _state = newState;

            // The flag is read before it is set, so Enter sees isFirst as true exactly once per
            // state over this manager's lifetime.
            bool isFirst = !_enteredStates[(int)_state];
            Cur().Enter.CheckAndCall(isFirst, arg);
            _enteredStates[(int)_state] = true;

            // AfterChanged is called without a null check, so it must be assigned before the first
            // transition.
            AfterChanged(_state, _prevState);
        }

        ///
        /// Command
        ///
        public void ForceTransit(GameState newState)
        {
            Transit(newState);
        }

        public void Ready()
        {
            Transit(GameState.Ready);
        }

        public void Play()
        {
            Transit(GameState.Play);
        }

        public void Pause(GameStatePauseArg arg = null)
        {
            if (IsState(GameState.GameEnd) || IsState(GameState.Stop))
            {
                Debug.LogError("prev state should not be: " + State);
                return;
            }
            Transit(GameState.Pause, arg);
        }

        public void Stop()
        {
            Transit(GameState.Stop);
        }

        public void Resume()
        {
            if (IsNot(GameState.Pause))
            {
                Debug.LogError("prev state should be Pause");
                return;
            }

            // Transit saved the state that came before Pause, so this returns there, e.g. Play →
            // Pause → Resume ends in Play, with Enter then receiving isFirst as false.
            Transit(_prevState);
        }

        public void TogglePause()
        {
            if (IsState(GameState.Pause))
            {
                Resume();
            }
            else
            {
                Pause();
            }
        }

        /// <summary>
        /// Only Ceremony has a successor, GameEnd; any other state logs an error and stays where it
        /// is.
        /// </summary>
        public void Next()
        {
            switch (_state)
            {
                case GameState.Ceremony:
                    GameEnd();
                    break;

                default:
                    Debug.LogError("unhandled next operation from: " + _state);
                    break;
            }
        }

        public void Ceremony()
        {
            Transit(GameState.Ceremony);
        }

        public void AutoComplete()
        {
            Transit(GameState.AutoComplete);
        }

        public void GameEnd()
        {
            Transit(GameState.GameEnd);
        }
    }
}
