/*
 * Ready-made DOTween effects for UI transforms: a pop-in scale, an endless pulsing and swinging
 * "click me" hint, and a bounce from small to overshoot to full size. They are built on the
 * extension methods in DOTweenHelper. The bounce tags its sequence with the transform as its id,
 * so callers can stop it by that object.
 */
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;

namespace Solitaire
{
    public static class DOTweenCustom
    {
        /// <summary>
        /// 缩放显示时，多少秒缩放完成
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="duration">Seconds.</param>
        public static Tweener AppearScale([NotNull] Transform transform, float duration = 1)
        {
            // Starts from zero scale. OutBack overshoots a little past 1 before settling, which
            // gives a pop.
            transform.SetLocalScale0();
            return transform.DOScale(1, duration).SetEase(Ease.OutBack);
        }

        /// <summary>
        /// 设置平滑缩放图案,表明按钮可点击
        /// </summary>
        public static Tweener ClickMe([NotNull] Transform transform)
        {
            // A linear yoyo with no end: the scale swings between the current scale and (1.05,
            // 1.03, 1) every 0.9 s until the tween is killed.
            return transform.DOScale(new Vector3(1.05f, 1.03f, 1), 0.9f)
                .SetEaseLinear()
                .SetYoyoForever();
        }

        public static void ClickMeRotate([NotNull] Transform transform, float angle = -8)
        {
            ClickMe(transform);

            // Starting at -angle/2 and then rotating relatively by angle centres the swing. With
            // the default -8 the transform rocks between 4 and -4 degrees, on top of the ClickMe
            // pulse.
            transform.SetLocalAngle(-angle / 2);
            transform.DOLocalRotateBy(angle, 1.1f)
                .SetEaseLinear()
                .SetRelativeYoyoForever();
        }

        public static void Bounce([NotNull] UIWidget[] widgets, float duration = 0.2f, float smallScale = 0.3f, float bigScale = 1.1f)
        {
            foreach (UIWidget w in widgets)
            {
                // Inactive widgets are skipped and keep their current scale.
                if (w.IsGOActiveSelf() == false)
                {
                    continue;
                }

                Bounce(w, duration, smallScale, bigScale);
            }
        }

        public static Sequence Bounce([NotNull] Transform t, float duration = 0.2f, float smallScale = 0.3f, float bigScale = 1.1f)
        {
            // Trace with the defaults: the scale jumps to 0.3, grows to 1.1 over 0.2 s, then
            // settles to 1 over another 0.2 s, 0.4 s in all.
            t.SetLocalScale(smallScale);
            Sequence sequence = DOTween.Sequence().SetId(t);

            sequence.Append(t.DOScale(bigScale, duration));
            sequence.Append(t.DOScale1(duration));
            sequence.Play();

            return sequence;
        }

        public static Sequence Bounce([NotNull] UIWidget w, float duration = 0.2f, float smallScale = 0.3f, float bigScale = 1.1f)
            => Bounce(w.transform, duration, smallScale, bigScale);
    }
}
