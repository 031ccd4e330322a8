/*
 * Shows a badge with the number of completed achievements, hidden when that number is zero. Start
 * reads the count once without animation and subscribes to item completions. Each completion
 * re-reads the full count through Refresh and animates the change. OnDestroy removes the
 * subscription.
 */
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
    public class HUDAchievementBubble : MonoBehaviour
    {
        private const float _tweenDuration = 0.3f;
        public UILabel Label;
        /// <summary>
        /// Starts at -1 so the first Show call gets past the unchanged-value check unless the count
        /// itself is -1.
        /// </summary>
        private int _count = -1;

        void Start()
        {
            AchievementEvents.OnCompleteItem += OnCompleteAchievementItem;
            Refresh(false);
        }

        void OnDestroy()
        {
            AchievementEvents.OnCompleteItem -= OnCompleteAchievementItem;
        }

        private void Show(int value, bool shouldTween)
        {
            if (_count == value)
            {
                return;
            }
            _count = value;
            // Stops any running scale tween so a completion that arrives mid-animation restarts
            // from a known scale.
            transform.DOKill();
            // Read before SetGOActive so it reflects whether the badge was visible before this
            // change.
            bool wasShown = this.IsGOActiveSelf();
            bool shouldShow = value != 0;
            this.SetGOActive(shouldShow);
            if (!shouldShow)
            {
                return;
            }

            if (shouldTween)
            {
                if (wasShown)
                {
                    transform.SetLocalScale1();
                    // If the badge was already visible, it shrinks to 0 over 0.3s, the number is
                    // swapped while hidden, and it grows back, taking 0.6s in total.
                    TweenIn().OnComplete(TweenOutWithRefresh);
                }
                else
                {
                    transform.SetLocalScale0();
                    TweenOutWithRefresh();
                }
            }
            else
            {
                transform.SetLocalScale1();
                Label.text = _count.ToString();
            }
        }

        private void Refresh(bool canTweenIn)
        {
            int count = AchievementHelper.CalCompleteCount();
            Show(count, canTweenIn);
        }

        private void OnCompleteAchievementItem(AchievementItem achievement)
        {
            Refresh(true);
        }

        private Tweener TweenIn()
        {
            return DOTweenHelper.DOScale0(transform, _tweenDuration).SetEase(Ease.InSine);
        }

        private void TweenOutWithRefresh()
        {
            Label.text = _count.ToString();
            DOTweenHelper.DOScale1(transform, _tweenDuration).SetEase(Ease.OutBack);
        }
    }
}
