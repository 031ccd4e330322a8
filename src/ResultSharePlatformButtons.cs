/*
 * Animates the three platform share buttons in and out and reports the clicked platform through
 * OnClick. Showing fades each button in at the group's origin, scales it up, slides it sideways to
 * its slot, starts a staggered looping hop and refreshes the two bonus labels. Only the first two
 * platforms have a bonus label. Hiding removes press feedback, stops the buttons' tweens, and
 * fades and deactivates each button. ButtonTransformForPlatform gives the owner a starting point
 * for the reward coin effect.
 */
using UnityEngine;
using DG.Tweening;

namespace Solitaire {
    public class ResultSharePlatformButtons : MonoBehaviour {
        public UIWidget FBButton;
        public UIWidget TwitterButton;
        public UIWidget OthersButton;
        public ResultShareBonus FBBonus;
        public ResultShareBonus TwitterBonus;

        public System.Action<SharePlatform> OnClick;

        void Awake() {
            NGUIHelper.AddOnClick (FBButton, () => OnClick.CheckAndCall(SharePlatform.FB));
            NGUIHelper.AddOnClick (TwitterButton, () => OnClick.CheckAndCall(SharePlatform.Twitter));
            NGUIHelper.AddOnClick (OthersButton, () => OnClick.CheckAndCall(SharePlatform.Others));
        }

        public void PlayShow() {
            // These x offsets are relative moves from local zero, placing the three buttons at
            // -150, -40 and 70.
            PlayShowButton (FBButton, -150);
            PlayShowButton (TwitterButton, -40);
            PlayShowButton (OthersButton, 70);

            PlayWaveTween (FBButton.transform, 0f);
            PlayWaveTween (TwitterButton.transform, 0.15f);
            PlayWaveTween (OthersButton.transform, 0.3f);

            FBBonus.RefreshWithTween (0.6f);
            TwitterBonus.RefreshWithTween (0.6f);
        }

        public void PlayHide() {
            PlayHideButton (FBButton);
            PlayHideButton (TwitterButton);
            PlayHideButton (OthersButton);

            FBBonus.Hide ();
            TwitterBonus.Hide ();
        }

        static void PlayShowButton(UIWidget button, int moveX) {
            button.DOKill ();
            button.SetGOActive (true);
            button.DOFadeIn (0.6f);

            var t = button.transform;
            t.DOKill ();
            // Resetting to local zero before the relative move keeps repeated shows from adding up
            // offsets.
            t.SetLocalPos0 ();
            // Press-scale feedback is added only after the appear tween, so it cannot interfere
            // with the scale-in. PlayHideButton removes it again.
            DOTweenCustom.AppearScale (t, 0.6f).OnComplete (() => AddButtonScaleForClick(button.gameObject));

            if (moveX != 0) {
                t.DOLocalMoveX (moveX, 0.5f).SetRelative ();
            }
        }
            
        static void PlayWaveTween(Transform t, float delay) {
            // One cycle is 0.8 + delay, then 0.25 seconds up 30 units, 0.25 seconds down, then 3 -
            // delay, which makes 4.3 seconds for every button. The stagger of 0, 0.15 and 0.3
            // therefore keeps the wave in step across loops. Using the transform as the id lets
            // DOKill on it stop the sequence.
            DOTween.Sequence ().SetId (t)
                .AppendInterval (0.8f + delay)
                .Append (t.DOLocalMoveY (30, 0.25f).SetRelative ().SetEase (Ease.OutSine))
                .Append (t.DOLocalMoveY (-30f, 0.25f).SetRelative ().SetEase (Ease.InSine))
                .AppendInterval (3 - delay)
                .SetLoops (-1)
                .Play ();
        }

        static void PlayHideButton(UIWidget button) {
            // Removing the press-scale first gives no press feedback while the button fades.
            button.gameObject.DestroyComponent<UIButtonScale> ();

            button.DOKill ();
            button.DOFadeOut (0.1f).OnCompleteDeactivate (button.gameObject);

            button.transform.DOKill ();
        }

        public void RefreshBonus() {
            FBBonus.RefreshWithTween (0f);
            TwitterBonus.RefreshWithTween (0f);
        }

        public Transform ButtonTransformForPlatform(SharePlatform platform) {
            switch (platform) {
            case SharePlatform.FB:
                return FBButton.transform;
            case SharePlatform.Twitter:
                return TwitterButton.transform;
            case SharePlatform.Others:
                return OthersButton.transform;
            // An unknown platform falls back to this group's own transform, so the coin effect
            // still has a place to start.
            default:
                return transform;
            }
        }

        static void AddButtonScaleForClick(GameObject go) {
            // The early return stops repeated shows from stacking press-scale components. A new
            // one enlarges the button to 1.05 in 0.05 seconds.
            if (go.GetComponent<UIButtonScale> () != null) {
                return;
            }

            var scale = go.AddComponent<UIButtonScale> ();
            scale.pressed = Vector3.one * 1.05f;
            scale.duration = 0.05f;
        }
    }
}
