/*
 * Starts permanent loads of music and sound effects from resources and returns their AudioUrl. It
 * also counts a UILabel between two Money amounts, with a coin sound on each step.
 */
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
    public static class SoundHelper
    {
        public static AudioUrl LoadAsyncMusicFromResources(string name, string subDir)
        {
            var url = AudioUrl.FromResources(name, subDir);
            SoundResourceManager.MusicPermanent.LoadAsync(url);
            return url;
        }

        public static AudioUrl LoadAsyncSEFromResources(string name, string subDir)
        {
            var url = AudioUrl.FromResources(name, subDir);
            SoundResourceManager.SEPermanent.LoadAsync(url);
            return url;
        }

        public static Tweener DOTextMoneyWithCoinSound(this UILabel label, Money start, Money end, float duration)
        {
            return DOTextMoneyWithCoinSound(label, start, end, duration, R.Sound.CoinApplied);
        }

        public static Tweener DOTextMoneyWithCoinResultBonusSound(UILabel label, Money start, Money end, float duration)
        {
            return DOTextMoneyWithCoinSound(label, start, end, duration, R.Sound.CoinResultBonus);
        }

        private static Tweener DOTextMoneyWithCoinSound(UILabel label, Money start, Money end, float duration, AudioUrl audioUrl)
        {
            // The last shown integer is boxed so the lambda can update it. The label and sound
            // change only when the truncated value moves, so counting 0 to 3 sets 1, 2 and 3 with
            // three sounds and none for the start. The tween is tagged with the label as its
            // DOTween id.
            object cur = (int) start;
            var tweener = DOTween.To(x =>
            {
                var value = (int)x;
                if (value == (int)cur) return;
                
                cur = value;
                label.text = value.ToString();
                
                SoundPlayer.PlaySE(audioUrl, volume: 0.5f);
            }, (int) start, (int) end, duration).SetEaseLinear().SetId(label);

            return tweener;
        }
    }
}
