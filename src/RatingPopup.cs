/*
 * Runs a three-stage rating dialog: an intro whose yes and no buttons lead to a review stage or a
 * feedback stage. Each stage first calls CleanUp to stop coroutines and hide every penguin. It
 * then types its message, shows its own penguin and rebinds the two shared YesNoPopup buttons to
 * the next step. The review and feedback stages shrink the buttons away and bring them back with
 * new labels. OnClose is raised from OnDestroy, so it fires however the popup goes away. OnRate
 * fires only after the store review page is opened.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;

namespace Solitaire
{
    public class RatingPopup : MonoBehaviour
    {
        [SerializeField] public YesNoPopup YesNoPopup;
        [SerializeField] public UI2DSprite HeartSprite;

        [SerializeField] public Transform PenguinRoot;
        [SerializeField] public UIWidget PenguinTouchContainer;
        [SerializeField] public GameObject PenguinIntro;
        [SerializeField] public GameObject PenguinReview;
        [SerializeField] public GameObject PenguinFeedback;

        public System.Action OnRate;
        public System.Action OnClose;

        void Start()
        {
            // tween message
            var t = YesNoPopup.Message.transform;
            DOTweenHelper.SetEaseInOutFlashForever(t.DOLocalMoveY(3f, 2f));

            // tween penguin
            const float ANIM_POWER = 10f / 500f;
            // ANIM_POWER is 10/500 = 0.02, so the penguin's X scale is tweened toward 1.02 over 2
            // seconds, repeated by the helper.
            DOTweenHelper.SetEaseInOutFlashForever(PenguinRoot.DOScaleX(1f + ANIM_POWER, 2f));

            NGUIHelper.SetOnClick(PenguinTouchContainer, OnClickPenguin);

            PlayIntro();

            // Registers a do-nothing back-key entry for this popup, so the back key triggers no
            // action while it is open. OnDestroy erases the entry.
            BackKeyBinder.PushDoNothing(this);
        }

        void OnDestroy()
        {
            OnClose.CheckAndCall();
            BackKeyBinder.Erase(this);
        }

        void DeactivatePenguins()
        {
            PenguinIntro.SetActive(false);
            PenguinReview.SetActive(false);
            PenguinFeedback.SetActive(false);
        }

        void CleanUp()
        {
            // Stopping coroutines keeps a pending CoroutineButtonsHideAndShow from an earlier
            // stage from relabelling the buttons after the stage has changed.
            StopAllCoroutines();
            DeactivatePenguins();
        }

        public void PlayIntro()
        {
            CleanUp();

            PlayMessage(GameText.Get("ratepopup_intro_msg"), 1f);
            PlayShowButtons(GameText.Get("ratepopup_intro_yes"),
                            GameText.Get("ratepopup_intro_no"),
                            1f);
            HeartSprite.SetGOActive(true);

            PenguinIntro.SetActive(true);

            var yn = YesNoPopup;
            // These two buttons are shared by every stage, so the handlers set by the most recent
            // stage decide what a tap does.
            NGUIHelper.SetOnClick(yn.YesButton, PlayReview);
            NGUIHelper.SetOnClick(yn.NoButton, PlayFeedback);
        }

        public void PlayReview()
        {
            CleanUp();

            PlayMessage(GameText.Get("ratepopup_review_msg"), 1.5f);

            PenguinReview.SetActive(true);

            var yn = YesNoPopup;
            NGUIHelper.SetOnClick(yn.YesButton, RateAndDismiss);
            NGUIHelper.SetOnClick(yn.NoButton, Dismiss);

            StartCoroutine(CoroutineButtonsHideAndShow(
                GameText.Get("ratepopup_review_yes"),
                GameText.Get("ratepopup_review_no")));
        }

        public void PlayFeedback()
        {
            CleanUp();

            PlayMessage(GameText.Get("ratepopup_feedback_msg"), 1.0f);

            PenguinFeedback.SetActive(true);

            var yn = YesNoPopup;
            NGUIHelper.SetOnClick(yn.YesButton, FeedbackAndDismiss);
            NGUIHelper.SetOnClick(yn.NoButton, Dismiss);

            StartCoroutine(CoroutineButtonsHideAndShow(
                GameText.Get("ratepopup_feedback_yes"),
                GameText.Get("ratepopup_feedback_no")));
        }

        void PlayMessage(string text, float duration)
        {
            UILabel msg = YesNoPopup.Message;
            // Killing the label's tweens first stops an unfinished typing effect from the previous
            // stage before the new text begins.
            msg.DOKill(false);
            msg.DOText(text, duration);
        }

        static Tweener PlayButton(UIWidget w, float duration)
        {
            // Kills any running scale tween on the button so the appear tween does not run against
            // a hide tween still in progress.
            w.transform.DOKill(false);
            return DOTweenCustom.AppearScale(w.transform, duration);
        }

        void PlayShowButtons(string yes, string no, float delay)
        {
            var yn = YesNoPopup;
            yn.YesLabel.text = yes;
            yn.NoLabel.text = no;

            const float DURATION = 0.6f;
            PlayButton(yn.YesButton, DURATION).SetDelay(delay);
            PlayButton(yn.NoButton, DURATION).SetDelay(delay);
        }

        public IEnumerator CoroutineButtonsHideAndShow(string yes, string no)
        {
            const float DURATION = 0.4f;
            var yn = YesNoPopup;
            // Both buttons shrink to zero over 0.4 seconds. The wait below has the same length, so
            // the heart is hidden and the labels change only after the buttons have vanished.
            yn.YesButton.transform.DOScale0(DURATION).SetEase(Ease.InBack);
            yn.NoButton.transform.DOScale0(DURATION).SetEase(Ease.InBack);

            yield return new WaitForSeconds(DURATION);

            HeartSprite.SetGOActive(false);

            PlayShowButtons(yes, no, 0f);
        }

        void RateAndDismiss()
        {
            // Order matters: the store page opens, then OnRate is raised, then Dismiss destroys
            // the popup, which raises OnClose.
            Urls.OpenStoreReview();

            OnRate.CheckAndCall();
            
            Dismiss();
        }

        void FeedbackAndDismiss()
        {
            Urls.OpenFeedback();
            Dismiss();
        }

        void Dismiss()
        {
            Destroy(gameObject);
        }

        void OnClickPenguin()
        {
            // tween
            const float DURATION = 0.3f;
            const float TO = 1.1f;
            var t = PenguinTouchContainer.transform;
            t.DOKill(false);
            // Resetting the scale to 1 before tweening makes repeated taps restart the bounce to
            // 1.1 from the same size instead of building on a half-finished one.
            t.SetLocalScale1();
            DOTweenHelper.SetEaseInOutFlashOnce(t.DOScale(TO, DURATION));
        }
    }
}
