/*
 * Runs the top bar. Its pause button forwards clicks to the current game manager and can be dimmed
 * for the win ceremony. ShowResult marks each new best score, time or move count on the bar's stat
 * board, one after another.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
    public class HUDTopBar : MonoBehaviour
    {
        public UIWidget PauseButton;
        public HUDStatBoard StatBoard;

        void Start()
        {
            PauseButton.AddOnClick(OnClickPause);
        }

        public void HidePauseButton()
        {
            if (PauseButton == null)
            {
                return;
            }
            // An inactive button gets the dimmed alpha directly, so it is already dim when shown.
            if (PauseButton.gameObject.activeInHierarchy)
            {
                PauseButton.DOAlpha(0.2f, 0.4f);
            }
            else
            {
                PauseButton.alpha = 0.2f;
            }
        }

        private void OnClickPause()
        {
            var gm = GameManager.Cur;
            if (gm != null)
            {
                gm.OnClickPauseButton();
            }
        }

        public void ShowResult(GameRecordResult result)
        {
            if (!result.AnyBest())
            {
                return;
            }

            StartCoroutine(CoroutineShowResult(result));
        }

        private IEnumerator CoroutineShowResult(GameRecordResult result)
        {
            // One wait comes before each record, so a best score and least moves are decorated at
            // 0.4s and 0.8s.
            var delay = new WaitForSeconds(0.4f);
            if (result.IsBestScore)
            {
                yield return delay;
                DecorateNewRecord(StatBoard.ScoreContainer);
            }
            if (result.IsBestTime)
            {
                yield return delay;
                DecorateNewRecord(StatBoard.TimeContainer);
            }
            if (result.IsLeastMove)
            {
                yield return delay;
                DecorateNewRecord(StatBoard.MoveContainer);
            }
        }

        private static void DecorateNewRecord(HUDStatContainer stat)
        {
            UILabel label = stat.Value;

            label.effectStyle = UILabel.Effect.Outline8;

            GameObject go = R.HUD.InstantiateNewRecordBadgeSmall();
            Transform t = go.transform;
            t.SetParent(label.transform, false);
            const float offsetX = 25;
            // Offsets the badge left by half the label's width plus 25 and down by 1; for a label
            // 80 wide it sits at (-65, -1).
            t.SetLocalPosXY(-label.width / 2 - offsetX, -1);

            DOTweenCustom.AppearScale(t, 0.8f);
        }
    }
}
