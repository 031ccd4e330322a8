/*
 * Extension methods that shorten DOTween setup. They provide loop and ease presets and a delayed
 * callback. They also add tweens for properties DOTween has no shortcut for, such as NGUI alpha,
 * colour, fill and label text, GAF clip tint, and XY-only or Z-only transform changes. Most custom
 * tweens are built with DOTween.To over a getter and setter lambda and tagged with SetId(target),
 * so DOTween.Kill on that object stops them.
 */
using System;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace Solitaire
{
    public static class DOTweenHelper
    {
        public static Tweener SetRestartForever(this Tweener thiz)
        {
            // A loop count of -1 repeats without end. Restart jumps back to the start value on
            // each cycle.
            return thiz.SetLoops(-1, LoopType.Restart);
        }

        public static Tweener SetIncrementalForever(this Tweener thiz)
        {
            // Incremental adds the change again on each cycle instead of restarting, so the value
            // keeps growing.
            return thiz.SetLoops(-1, LoopType.Incremental);
        }

        public static Tweener SetYoyoForever(this Tweener thiz)
        {
            return thiz.SetLoops(-1, LoopType.Yoyo);
        }

        public static Tweener SetRelativeYoyoForever(this Tweener thiz)
        {
            // SetRelative makes the end value an offset from the start value. ClickMeRotate uses
            // this to swing around its current angle.
            return thiz.SetRelative().SetYoyoForever();
        }

        public static Tweener SetEaseLinear(this Tweener thiz)
        {
            return thiz.SetEase(Ease.Linear);
        }

        public static Tweener SetEaseInOutFlashOnce(this Tweener thiz)
        {
            // For the Flash eases the overshoot argument is the number of flashes. With 2, an even
            // count, the tween goes out to the end value and comes back to the start. A period of
            // 0 keeps the flashes balanced.
            return thiz.SetEase(Ease.InOutFlash, 2, 0);
        }

        public static Tweener SetEaseInOutFlashForever(this Tweener thiz)
        {
            return thiz.SetEaseInOutFlashOnce().SetLoops(-1, LoopType.Restart);
        }

        #region OnCompleteDeactivate

        public static Tweener OnCompleteDeactivate(this Tweener thiz, GameObject target)
        {
            // Hides the target once the tween finishes. This does not run if the tween is killed
            // before it completes.
            return thiz.OnComplete(() => target.SetActive(false));
        }

        #endregion

        #region Sequence

        public static Sequence DOCallbackSlow(this UnityEngine.Object thiz, float delay, TweenCallback callback)
        {
            // Runs callback after delay seconds. The id is the owning object, so killing tweens by
            // that object also cancels the pending callback.
            return DOTween.Sequence().SetId(thiz)
                .AppendInterval(delay)
                .AppendCallback(callback);
        }

        #endregion


        #region UnityEngine

        public static Tweener DOFadeIn(this SpriteRenderer thiz, float duration)
        {
            // Alpha is forced to 0 first, so the fade always starts from transparent.
            thiz.SetAlpha(0);
            return thiz.DOFade(1, duration);
        }

        public static Tweener DOFadeOut(this SpriteRenderer thiz, float duration)
        {
            return thiz.DOFade(0, duration);
        }

        #endregion

        #region UIRect

        public static Tweener DOAlpha(this UIRect thiz, float endValue, float duration)
        {
            // The getter is read when the tween starts, so the fade begins from whatever alpha the
            // rect has at that moment.
            return DOTween.To(() => thiz.alpha, x => { thiz.alpha = x; }, endValue, duration)
                .SetId(thiz);
        }

        public static Tweener DOFadeIn(this UIRect thiz, float duration)
        {
            thiz.alpha = 0;
            return thiz.DOAlpha(1, duration);
        }

        public static Tweener DOFadeOut(this UIRect thiz, float duration)
        {
            return thiz.DOAlpha(0, duration);
        }

        #endregion

        #region UIWidget

        public static Tweener DOColor(this UIWidget thiz, Color endValue, float duration)
        {
            return DOTween.To(() => thiz.color, x => { thiz.color = x; }, endValue, duration)
                .SetId(thiz);
        }

        #endregion

        #region UILabel

        public static Tweener DOText(this UILabel thiz, int start, int end, float duration)
        {
            // The float is truncated toward zero before display, so a counter from 0 to 100 shows
            // 37 while the tweened value is 37.9. It ends exactly on end.
            return DOTween.To(x => { thiz.text = ((int) x).ToString(); }, start, end, duration)
                .SetId(thiz);
        }

        public static Tweener DOText(this UILabel thiz, string text, float duration)
        {
            // Typewriter effect: x grows from 0 to text.Length and the first (int)x characters are
            // shown. With the linear ease, "hello" over 1 s shows "he" at 0.5 s (x = 2.5) and the
            // whole word at the end.
            return DOTween.To(x => { thiz.text = text.Substring(0, (int) x); }, 0f, text.Length, duration)
                .SetId(thiz)
                .SetEase(Ease.Linear);
        }

        #endregion

        #region UIBasicSprite

        public static Tweener DOFill(this UIBasicSprite thiz, float start, float end, float duration)
        {
            // fillAmount is set to start immediately, so the bar jumps there before the tween
            // runs.
            thiz.fillAmount = start;
            return DOTween.To(() => thiz.fillAmount, x => { thiz.fillAmount = x; }, end, duration)
                .SetId(thiz);
        }

        #endregion

        #region GAFClip

        public static Tweener DOColor(this GAFInternal.Core.GAFBaseClip thiz, Color end, float duration)
        {
            // Tweens the clip's colour multiplier through GAFHelper, which keeps the current
            // colour offset.
            return DOTween.To(() => thiz.GetTint(), x => { thiz.SetTint(x); }, end, duration)
                .SetId(thiz);
        }

        public static Tweener DOFadeOut(this GAFInternal.Core.GAFBaseClip thiz, float duration)
        {
            // Only the multiplier's alpha moves to 0; RGB and the offset stay as they are.
            return DOTween.To(() => thiz.GetTintAlpha(), x => { thiz.SetTintAlpha(x); }, 0, duration)
                .SetId(thiz);
        }

        #endregion

        #region Transform

        public static Tweener DOLocalMoveXY(this Transform thiz, Vector2 endValue, float duration)
        {
            // Z is read from the current local position when the tween is created and stays fixed.
            // Snapping is off.
            return thiz.DOLocalMove(endValue.To3(thiz.localPosition.z), duration, false);
        }

        public static Tweener DOScale0(this Transform thiz, float duration)
        {
            return thiz.DOScale(0, duration);
        }

        public static Tweener DOScale1(this Transform thiz, float duration)
        {
            return thiz.DOScale(1, duration);
        }

        public static Tweener DOScaleXY(this Transform thiz, float endValue, float duration)
        {
            // Gives a uniform X/Y scale, while Z keeps the value it had when the tween was
            // created.
            return thiz.DOScale(new Vector3(endValue, endValue, thiz.localScale.z), duration);
        }

        public static Tweener DOLocalRotateZ(this Transform thiz, float angle, float duration, RotateMode mode)
        {
            return thiz.DOLocalRotate(new Vector3(0, 0, angle), duration, mode);
        }

        public static Tweener DOLocalRotateBy(this Transform thiz, float angle, float duration)
        {
            // LocalAxisAdd adds angle about the local Z axis instead of rotating to an absolute
            // angle, so repeated calls accumulate.
            return thiz.DOLocalRotateZ(angle, duration, RotateMode.LocalAxisAdd);
        }

        /// <summary>
        ///  转动，有几个限制，
        ///  只对Local有效，
        ///  只能沿Z方向转圈，
        ///  
        /// </summary>
        public static Tweener DOLocalRotateForever(this Transform thiz, float period, bool ccw = true)
        {
            // Each loop adds a full 360 degrees over period seconds with a linear ease. A full
            // turn ends where it began, so the default Restart looping gives a steady endless
            // spin. ccw only chooses the sign of the turn.
            return thiz.DOLocalRotateBy(!ccw ? -360 : 360, period).SetEase(Ease.Linear).SetLoops(-1);
        }

        #endregion
    }
}
