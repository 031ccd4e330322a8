/*
 * Pulses a label and waits for a tap. The tap starts play only when the game is in the Ready
 * state, and once a GameManager exists the object is destroyed either way.
 */
using UnityEngine;
using DG.Tweening;

namespace Solitaire
{
    public class TapToStart : MonoBehaviour
    {
        public UILabel Label;
        public UIWidget TapArea;

        void Start()
        {
            DOTweenHelper.SetYoyoForever(Label.transform.DOScale(1.02f, 2));

            NGUIHelper.AddOnClick(TapArea, OnClickTapArea);
        }

        void OnClickTapArea()
        {
            GameManager gm = GameManager.Cur;
            if (gm == null)
            {
                return;
            }
            if (gm.Fsm.IsState(GameState.Ready))
            {
                gm.Fsm.Play();
            }
            Destroy(gameObject);
        }
    }
}
