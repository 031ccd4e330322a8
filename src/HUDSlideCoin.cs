/*
 * Runs the coin reward strip. It slides in from x -240 and counts its signage from the prepared
 * before amount to the after amount, with a coin pulse, an optional particle and an optional bonus
 * label. It then slides back out and deactivates. Each step is scheduled by its own delay from the
 * caller, and disabling hides the particle and the bonus label for the next run.
 */
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
    public class HUDSlideCoin : MonoBehaviour
    {
        public UI2DSprite CoinIcon;
        public HUDSignageCoin Signage;
        public UILabel BonusLabel;
        public FXCoinPong FXCoinPong;

        public Money Diff { get { return Signage.Diff; } }

        private FpsSmooth _fpsSmooth;

        void Start()
        {
            if (BonusLabel != null)
            {
                BonusLabel.SetGOActive(false);
            }
        }

        void OnEnable()
        {
            _fpsSmooth.On();
        }

        void OnDisable()
        {
            // Paired with the On call in OnEnable, so it is on only while the strip is enabled.
            _fpsSmooth.Off();

            if (BonusLabel != null)
            {
                BonusLabel.SetGOActive(false);
            }
            if (FXCoinPong != null)
            {
                FXCoinPong.SetGOActive(false);
            }
        }

        public void Prepare(Money before, Money after)
        {
            Signage.Prepare(before, after);
        }

        public void PlayEnter(float delay)
        {
            gameObject.SetActive(true);
            Transform t = transform;
            t.DOKill();
            // Jumps off to the left first, so each run slides in from the same start even if a
            // previous run was cut short.
            t.SetLocalPosX(-240);
            t.DOLocalMoveX(0, 0.6f).SetDelay(delay).SetEase(Ease.OutBack, 1.1f);
        }

        public void PlayExit(float delay)
        {
            transform.DOLocalMoveX(-240, 0.3f).SetDelay(delay).OnCompleteDeactivate(gameObject);
        }

        public void PlayIncrease(float delay)
        {
            // Deferred through Invoke by method name after the given delay.
            Invoke("PlayIncrease", delay);
        }

        private void PlayIncrease()
        {
            Signage.Play(0.6f);
            CoinIcon.transform.DOScale(1.2f, 0.6f).SetEase(Ease.InOutFlash, 12f, 0f);

            //particle
            if (FXCoinPong != null)
            {
                FXCoinPong.SetGOActive(true);
            }

            //bonus
            if (BonusLabel != null)
            {
                PlayBonusLabel();
            }
        }

        private void PlayBonusLabel()
        {
            BonusLabel.SetGOActive(true);
            Transform t = BonusLabel.transform;
            BonusLabel.DOKill();
            t.DOKill();

            //fade
            BonusLabel.DOFadeIn(0.2f);
            t.SetLocalPosY(0);
            // The label rises 60 units in 0.2s, then from 0.5s rises a further 30 while fading out
            // by 0.7s.
            t.DOLocalMoveY(60, 0.2f).SetRelative().SetEase(Ease.OutBack);
            BonusLabel.DOFadeOut(0.15f).SetDelay(0.55f);
            t.DOLocalMoveY(30, 0.15f).SetRelative().SetDelay(0.5f).SetEase(Ease.InBack);
        }
    }
}
