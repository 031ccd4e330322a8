/*
 * Shows the coin reward for sharing. While the share reward is still unclaimed it pops the label
 * in, and once the reward is claimed it shrinks the label away. Init runs at most once and records
 * the starting local position that every refresh snaps back to. After the pop-in ends, an endless
 * yoyo tween either bobs the label up and down or pulses its scale.
 */
using UnityEngine;
using DG.Tweening;

namespace Solitaire {
    public class ResultShareBonus : MonoBehaviour {
        public UILabel Label;
        public bool LoopWithMove;
        bool _isInited;
        Vector2 _orgPos;

        void Awake() {
            Init();
        }

        /// <summary>
        /// RefreshWithTween also calls this because Awake has not run if the object is still
        /// inactive. The guard stops a later call from recording a position the label has already
        /// moved to.
        /// </summary>
        void Init() {
            if (_isInited) {
                return;
            }

            _isInited = true;
            _orgPos = transform.localPosition;
            Label.text = Economy.EarnByShare.ToString ();
        }

        void OnDisable() {
            transform.DOKill ();
        }

        public void Hide() {
            if (!gameObject.activeSelf) {
                return;
            }

            transform.DOKill ();
        }

        public void RefreshWithTween(float delay) {
            Init ();
            Transform t = transform;
            // Killing first stops any running loop, so the position reset below starts from the
            // stored origin and not from a point partway through a bob.
            t.DOKill ();

            if (!CeremonyShare.HasRewarded) {
                gameObject.SetActive (true);
                t.SetLocalPosXY (_orgPos);
                t.SetLocalScale0 ();
                t.DOScale1 (0.5f).SetDelay (delay).SetEase (Ease.OutBack).OnComplete (PlayLoopTween);
            } else {
                t.SetLocalPosXY (_orgPos);
                // Scales out from wherever the label is and deactivates it only after the shrink
                // completes.
                t.DOScale0 (0.5f).SetDelay (delay).SetEase (Ease.InBack).OnComplete (() => gameObject.SetActive (false));
            }
        }

        void PlayLoopTween() {
            // No loop is started on an inactive object.
            if (!gameObject.activeSelf) {
                return;
            }

            if (LoopWithMove) {
                PlayLoopTweenMove ();
            } else {
                PlayLoopTweenScale ();
            }
        }

        void PlayLoopTweenMove() {
            transform.DOLocalMoveY (5f, 0.5f).SetRelative ().SetEase (Ease.InSine).SetYoyoForever ();
        }

        void PlayLoopTweenScale() {
            transform.DOScale (1.05f, 0.5f).SetEase (Ease.InSine).SetYoyoForever ();
        }
    }
}
