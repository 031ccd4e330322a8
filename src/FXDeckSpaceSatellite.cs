/*
 * Animates a satellite clip that bobs vertically forever. When the clip reaches frame 13, a
 * trigger queues a jump to a random emotion frame for the next Update. While the clip is past
 * frame 13, a touch within its square restarts the clip at frame 1 with a sound, so the cycle runs
 * again.
 */
using GAF.Core;
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
    public class FXDeckSpaceSatellite : MonoBehaviour
    {
        GAFBakedMovieClip _clip;
        /// <summary>
        /// Zero means no emotion is pending. The trigger sets this value and Update consumes it, so
        /// the frame jump happens in Update rather than inside the trigger callback.
        /// </summary>
        uint _nextEmotionIdx;

        void Awake()
        {
            DOTweenHelper
                .SetEaseInOutFlashOnce(transform.DOLocalMoveY(-0.05f, 1.5f))
                .SetRelativeYoyoForever();

            _clip = GetComponent<GAFBakedMovieClip>();
            _clip.addTrigger((_) =>
            {
                ShowRandomEmotionOnNextUpdate();
            }, 13);
        }
        void Update()
        {
            #region show random emotion
            if (_nextEmotionIdx != 0)
            {
                _clip.gotoAndStop(_nextEmotionIdx);
                _nextEmotionIdx = 0;
            }
            #endregion

            #region check touch big enough
            uint frame = _clip.currentFrameNumber;
            // The emotion frames are 14 to 18, so touches only count after the trigger has fired.
            bool shouldShowNoisy = frame > 13;
            if (shouldShowNoisy)
            {
                bool isTouched = CheckTouched();
                if (isTouched)
                {
                    PlayNoisyScreen();
                }
            }
            #endregion
        }

        bool CheckTouched()
        {
            return GameCamerasHelper.HasWorldTouchInsideSquare(transform, 0.5f);
        }
        void PlayNoisyScreen()
        {
            _clip.gotoAndPlay(1);
            SoundPlayer.PlaySE(GameModSpace.SESatelliteTouch, 0.7f);
        }
        void ShowRandomEmotionOnNextUpdate()
        {
            // Integer Random.Range excludes its upper bound, so the frame is 14 to 18.
            _nextEmotionIdx = (uint)Random.Range(14, 19);
        }
    }
}
