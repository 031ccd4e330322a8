/*
 * Plays a coin pickup effect: count coins are spawned under parent at src, one every interval
 * seconds, and each flies to dst. Each coin moves in x with an OutSine ease and in y linearly over
 * 0.5 s, which bends its path. Over the same time it shrinks from scaleBegin to scaleEnd, then
 * pulses, fades out from 0.95 s and is destroyed at 1 s.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Solitaire
{
    public static class CommonFX
    {
        /// <summary>コインが受け渡し地点から獲得場所まで飛ぶアニメをする</summary>
        public static IEnumerator CoroutineReceiveCoin(Transform parent, Transform src, Transform dst, int count, float interval, float scaleBegin = 1, float scaleEnd = 0.8f)
        {
            var prefab = R.UIFX.LoadReceiveCoin();
            for (int i = 0; i != count; ++i)
            {
                var coin = prefab.InstantiateToParent(parent);
                {
                    var tCoin = coin.transform;

                    var pong = tCoin.Find("FXCoinPong").gameObject;

                    tCoin.position = src.position;
                    // The x and y tweens use different eases, which gives the coin a curved flight
                    // instead of a straight line.
                    tCoin
                        .DOMoveX(dst.position.x, duration: 0.5f)
                        .SetEase(Ease.OutSine);

                    tCoin.SetLocalScale(scaleBegin);
                    var tween = tCoin
                        .DOMoveY(dst.position.y, duration: 0.5f)
                        .SetEase(Ease.Linear)
                        ;
                    // Only every ninth coin (i = 0, 9, 18, …) turns on its FXCoinPong child when
                    // its vertical flight ends.
                    if (i % 9 == 0)
                    {
                        tween.OnComplete(MakeActivateCallback(pong));
                    }

                    tCoin.DOScale(scaleEnd, duration: 0.5f);
                    // Starts once the 0.5 s flight is over and briefly scales the coin up to 1.1 ×
                    // scaleEnd.
                    tCoin
                        .DOScale(scaleEnd * 1.1f, duration: 0.2f)
                        .SetDelay(0.5f)
                        .SetEase(Ease.InOutFlash, 2, 0);

                    var fader = coin.FindWidget();
                    fader
                        .DOFadeOut(duration: 0.05f)
                        .SetDelay(0.95f);

                    // The 1 s lifetime matches the end of the fade (0.95 s delay + 0.05 s).
                    Object.Destroy(tCoin.gameObject, 1f);

                    yield return new WaitForSeconds(interval);
                }
            }
        }
        /// <summary>遅延処理時に go の GameObject.SetActive(true) をする DG.Tweening.TweenCallback を返す</summary>
        static TweenCallback MakeActivateCallback(GameObject go)
        {
            return () =>
            {
                go.SetActive(true);
            };
        }
    }
}
