/*
 * Wraps the result screen's coin counter and share buttons. PrepareIntro loads the money from
 * before and after the game. The counter's entry animation and PlayCoinIncrease then animate
 * between those two amounts.
 */
using UnityEngine;

namespace Solitaire
{
    public class ResultCeremonyContent : MonoBehaviour
    {
        [SerializeField] public HUDSlideCoin SlideCoin;
        [SerializeField] public ResultShareButtonGroup ShareButtonGroup;

        public void PrepareIntro(GameResult result)
        {
            SlideCoin.Prepare(result.Money.Before, result.Money.After);
            ShareButtonGroup.PrepareIntro(result);
        }

        public void PlayIntro()
        {
            ShareButtonGroup.PlayIntro();
            SlideCoin.PlayEnter(0.8f);
        }

        public void PlayCoinIncrease()
        {
            SlideCoin.PlayIncrease(0f);
        }
    }
}
