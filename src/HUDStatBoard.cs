/*
 * Keeps the score, time and move labels in step with the running game by polling every 0.2s while
 * enabled. A board holds a full set of score, time and move containers, a score-only container, or
 * both, and ShowTimeAndMove picks which is visible. Only visible containers are refreshed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    public class HUDStatBoard : MonoBehaviour
    {
        public HUDStatContainer ScoreContainer;
        public HUDStatContainer TimeContainer;
        public HUDStatContainer MoveContainer;

        public HUDStatContainer ScoreOnlyContainer;

        /// <summary>
        /// -1 forces the first poll to write every label; after that a label is rewritten only when
        /// its value changes.
        /// </summary>
        private int _oldScore = -1;
        private int _oldOnlyScore = -1;
        private int _oldMove = -1;
        private int _oldTime = -1;

        void OnEnable()
        {
            var gm = GameManager.Cur;
            if (gm == null || gm.Core == null)
            {
                // With no game running, no polling starts; it is retried only on the next enable.
                return;
            }

            StartCoroutine(CoroutineUpdateStats(gm));
        }

        private IEnumerator<object> CoroutineUpdateStats(GameManager gm)
        {
            while (true)
            {
                UpdateStats(gm);
                yield return new WaitForSeconds(0.2f);
            }
        }

        private void UpdateStats(GameManager gm)
        {
            if (ScoreContainer != null && ScoreContainer.IsGOActiveSelf())
            {
                if (_oldScore != gm.Core.Score)
                {
                    _oldScore = gm.Core.Score;
                    ScoreContainer.Value.text = _oldScore.ToString();
                }
                if (_oldMove != gm.Core.MoveCount)
                {
                    _oldMove = gm.Core.MoveCount;
                    MoveContainer.Value.text = _oldMove.ToString();
                }
                // Compared in whole seconds, so the time label is rebuilt at most once per second
                // of play time.
                if (_oldTime != gm.Timer.PlayTimeInSeconds)
                {
                    _oldTime = gm.Timer.PlayTimeInSeconds;
                    TimeContainer.Value.text = gm.Timer.DisplayTime;
                }
            }
            if (ScoreOnlyContainer != null && ScoreOnlyContainer.IsGOActiveSelf())
            {
                if (_oldOnlyScore != gm.Core.Score)
                {
                    _oldOnlyScore = gm.Core.Score;
                    ScoreOnlyContainer.Value.text = _oldOnlyScore.ToString();
                }
            }
        }

        public void ShowTimeAndMove(bool show)
        {
            // Time and move share the score container's null check, so a board with a score
            // container must have all three.
            if (ScoreContainer != null)
            {
                ScoreContainer.SetGOActive(show);
                TimeContainer.SetGOActive(show);
                MoveContainer.SetGOActive(show);
            }

            if (ScoreOnlyContainer != null)
            {
                ScoreOnlyContainer.SetGOActive(!show);
            }
        }
    }
}
