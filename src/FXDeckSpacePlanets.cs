/*
 * Drives the planet sprites around the board. Awake starts an endless vertical bob on Planet1 and
 * an endless spin on Planet2. Every LateUpdate copies Ground's local XY onto Root, shifted down on
 * wide screens. Boom1 and Boom2 run a shrink-and-regrow sequence on one planet. The ceremony-start
 * broadcast calls HideAll, which sets a flag that stops both the following and any later booms.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Solitaire
{
    public class FXDeckSpacePlanets : MonoBehaviour
    {
        public Transform Ground;
        public Transform Root;
        public Transform Planet1;
        public Transform Planet2;
        public Transform Planet3;

        /// <summary>
        /// Last Ground position seen, so Root is only moved on frames where Ground has moved. It
        /// starts at zero, so a Ground resting at the origin leaves Root untouched until Ground
        /// first moves.
        /// </summary>
        Vector2 _lastGroundPos;
        bool _isHidden;

        void Awake()
        {
            DOTweenHelper.SetEaseInOutFlashForever(Planet1.DOLocalMoveY(0.06f, 2f).SetRelative());
            DOTweenHelper.DOLocalRotateForever(Planet2, 16f);

            GameBroadcast.OnCeremonyStart += HideAll;
        }
        void OnDestroy()
        {
            GameBroadcast.OnCeremonyStart -= HideAll;
        }

        void LateUpdate()
        {
            if (_isHidden) { return; }

            Vector2 lPos = Ground.localPosition;
            bool isDirty = lPos != _lastGroundPos;
            if (isDirty)
            {
                // The unshifted position is cached, so the wide-screen offset below is never
                // applied twice.
                _lastGroundPos = lPos;

                if (ScreenAspectHandler.IsWide())
                {
                    // On wide screens Root sits 0.4 below Ground; for example, Ground at (1, 2)
                    // puts Root at (1, 1.6).
                    lPos.y -= 0.4f;
                }

                Root.SetLocalPosXY(lPos);
            }
        }

        public void Boom1()
        {
            if (_isHidden) { return; }

            StartCoroutine(Boom(Planet1, 0.2f));
        }
        public void Boom2()
        {
            if (_isHidden) { return; }

            StartCoroutine(Boom(Planet2, 0f));
        }

        /// <summary>
        /// Timeline from the start: at 0.15s the planet pops to scale 1.04, at 0.3s it begins
        /// shrinking to zero after hideDelay, and at 2.0s it regrows with an overshoot and plays
        /// the appear sound. With hideDelay 0.2, the shrink ends at 0.65s.
        /// </summary>
        static IEnumerator Boom(Transform t, float hideDelay)
        {
            yield return new WaitForSeconds(0.15f);

            t.DOScale(1.04f, 0.05f);

            yield return new WaitForSeconds(0.15f);

            DOTweenHelper.DOScale0(t, 0.15f).SetDelay(hideDelay);

            yield return new WaitForSeconds(1.7f);

            DOTweenHelper.DOScale1(t, 0.4f).SetEase(Ease.OutBack);

            SoundPlayer.PlaySE(GameModSpace.SEPlanetAppear, 0.5f);
        }

        void HideAll()
        {
            // The guard keeps a repeated ceremony broadcast from starting a second fade.
            if (_isHidden) { return; }

            _isHidden = true;
            Hide(Planet1.gameObject);
            Hide(Planet2.gameObject);
            Hide(Planet3.gameObject);
        }
        static void Hide(GameObject go)
        {
            // Fades the sprite over half a second, then deactivates the object once the fade
            // completes.
            DOTweenHelper.DOFadeOut(go.GetComponent<SpriteRenderer>(), 0.5f).OnCompleteDeactivate(go);
        }
    }
}
