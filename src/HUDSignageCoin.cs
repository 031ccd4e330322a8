/*
 * Animates a money label counting from a before amount to an after amount, with a white flash and
 * a scale punch. Prepare must run before Play to set the amounts. Disabling restores the label's
 * base color and scale.
 */
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
    public class HUDSignageCoin : MonoBehaviour
    {
        public UILabel Value;
        private Money _before;
        private Money _after;
        private Color _orgValueColor;

        /// <summary>
        /// Positive when the amount grows: before 100 and after 150 give 50.
        /// </summary>
        public Money Diff { get { return (Money)(_after - _before); } }

        void Awake()
        {
            _orgValueColor = new Color32(0xFF, 0xD0, 0x00, 0xFF);
            Value.color = _orgValueColor;
        }

        void OnDisable()
        {
            CleanUp();
        }

        private void CleanUp()
        {
            Value.DOKill();
            Value.color = _orgValueColor;
            Value.transform.DOKill();
            Value.transform.SetLocalScale1();
        }

        public void Prepare(Money before, Money after)
        {
            CleanUp();

            _before = before;
            _after = after;
            Value.text = before.ToString();
        }

        public void Play(float duration, TweenCallback onComplete = null)
        {
            //text
            var tweener = SoundHelper.DOTextMoneyWithCoinSound(Value, _before, _after, duration);
            if (onComplete != null)
            {
                tweener.OnComplete(onComplete);
            }
            //color
            DOTweenHelper.DOColor(Value, Color.white, 0.2f);
            // Snaps back to the base color 0.1s after the count ends, for example at 0.7s for a
            // 0.6s count.
            DOTweenHelper.DOColor(Value, _orgValueColor, 0).SetDelay(duration + 0.1f);
            //scale
            Value.transform.DOPunchScale(new Vector2(0.1f, 0.1f), 0.6f, 10, 1f);
        }
    }
}
