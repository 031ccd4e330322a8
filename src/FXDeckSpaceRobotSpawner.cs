/*
 * Creates two animated robots from the Space deck and plays each on its own random timer. One
 * walks an arc around a pivot that Init places under another parent. The other crosses the board
 * from beyond its bottom-left corner to beyond its bottom-right corner. Update publishes the
 * crossing robot's world X through the static Robot2X, and Robot2Y holds its crossing height. An
 * aspect change hides both robots and kills their tweens, while the just-win broadcast stops both
 * loops and fades out a visible crossing robot.
 */
using System.Collections;
using DG.Tweening;
using GAF.Core;
using UnityEngine;

namespace Solitaire
{
    public class FXDeckSpaceRobotSpawner : MonoBehaviour
    {
        /// <summary>
        /// Robot2X is refreshed every frame and reset to float.MinValue whenever the crossing robot
        /// is hidden. Robot2Y is only written when a crossing starts, so it keeps its last value
        /// afterwards.
        /// </summary>
        public static float Robot2X;
        public static float Robot2Y;

        /// <summary>
        /// Lets Awake run only once, whether Unity or Init calls it first, so the robots are never
        /// created twice.
        /// </summary>
        bool _isAwaked;

        Transform _robot1Pivot;
        GAFBakedMovieClip _robot1;
        GAFBakedMovieClip _robot2;

        /// <summary>
        /// Builds a new clip instance from the cached Space deck by asset name.
        /// </summary>
        static GAFBakedMovieClip Instantiate(string name)
        {
            var deck = R.DeckCache.Load(DeckId.Space);
            return deck.InstantiateGAF(name).GetComponent<GAFBakedMovieClip>();
        }

        void Awake()
        {
            if (_isAwaked) { return; } _isAwaked = true;

            Robot2X = float.MinValue;
            Robot2Y = float.MinValue;

            _robot1Pivot = new GameObject("Robot1Pivot").transform;
            // The pivot stays inactive until the first walk, which keeps robot1 hidden even though
            // the clip itself is active.
            _robot1Pivot.SetGOActive(false);

            _robot1 = Instantiate("ani_15space-fx-robot1_baked");
            _robot1.SetGOActive(true);
            _robot1.transform.SetParent(_robot1Pivot, false);
            // The 6.4 offset from the pivot makes the robot swing along an arc of that radius as
            // the pivot rotates.
            _robot1.transform.localPosition = new Vector3(0, 6.4f, 0);

            _robot2 = Instantiate("ani_15space-fx-robot2_baked");
            _robot2.transform.SetParent(transform, false);

            StartCoroutine(CoroutinePlayRobot1());
            StartCoroutine(CoroutinePlayRobot2());

            ScreenAspectHandler.AfterScreenAspectChange += OnScreenAspectChange;
            GameBroadcast.OnJustWin += OnJustWin;
        }
        void OnDestroy()
        {
            ScreenAspectHandler.AfterScreenAspectChange -= OnScreenAspectChange;
            GameBroadcast.OnJustWin -= OnJustWin;
        }

        public void Init(Transform parent)
        {
            // Awake comes first so the pivot exists even when Init runs before Unity's own Awake.
            Awake();

            _robot1Pivot.SetParent(parent, false);
            // Places the pivot 5.13 below the parent's origin, which puts the robot at local
            // height 1.27 relative to the parent when unrotated.
            _robot1Pivot.localPosition = new Vector3(0, -5.13f, 0);
        }

        void Update()
        {
            bool isActive = _robot2.IsGOActiveSelf();
            if (isActive)
            {
                Robot2X = _robot2.transform.position.x;
            }
            else
            {
                Robot2X = float.MinValue;
            }
        }

        IEnumerator CoroutinePlayRobot1()
        {
            var durationMove = new WaitForSeconds(2f);
            var durationWait = new WaitForSeconds(1.3f);
            var tPivot = _robot1Pivot;
            var tRobot = _robot1.transform;
            while (true)
            {
                // Each walk waits 12 to 24 seconds, then turns the pivot from -40° to -20°, waves
                // for 1.3s, flips and turns back to -40°, and finally hides.
                float delay = Random.Range(12f, 24f);
                yield return new WaitForSeconds(delay);

                // Kills pivot tweens left from an interrupted walk, for example after an aspect
                // change, before a new walk starts.
                tPivot.DOKill();
                tPivot.SetGOActive(true);

                GAFHelper.PlayLoopSequence(_robot1, "run");
                DOTweenHelper.DOLocalRotateBy(tRobot, 8f, 0.8f).SetEaseInOutFlashForever();

                tPivot.SetLocalAngle(-40f);
                DOTweenHelper.DOLocalRotateBy(tPivot, 20f, 2f);

                yield return durationMove;

                // Pause
                tRobot.DOKill();

                // The robot's wobble tween was killed just above, so it stands still while it
                // waves.
                GAFHelper.PlayOnceSequence(_robot1, "hi");
                yield return durationWait;

                GAFHelper.PlayLoopSequence(_robot1, "run");
                // The 180° turn about Y mirrors the robot so it faces back along the arc.
                tRobot.SetLocalAngleY(180f);
                DOTweenHelper.DOLocalRotateBy(tRobot, 8f, 0.8f).SetEaseInOutFlashForever();
                DOTweenHelper.DOLocalRotateBy(tPivot, -20f, 2f).SetEase(Ease.InSine);

                yield return durationMove;

                // Done
                tPivot.SetGOActive(false);
                tRobot.DOKill();
                // Clears the flip and the wobble angle so the next walk starts unrotated.
                tRobot.localEulerAngles = Vector3.zero;
            }
        }
        IEnumerator CoroutinePlayRobot2()
        {
            var t = _robot2.transform;
            while (true)
            {
                {
                    float delay = Random.Range(15f, 20f);
                    yield return new WaitForSeconds(delay);
                }
                // Resets the rotation left by the previous crossing's wobble.
                t.SetLocalAngle(0); // initial value
                DOTweenHelper.DOLocalRotateBy(t, 8f, 1.5f).SetEaseInOutFlashForever();

                t.SetGOActive(true);

                // The robot starts 1.5 left of and 0.7 below the board's bottom-left corner, at z
                // 29, and ends 1.5 right of the bottom-right corner.
                Vector3 startPos = GameBoardBound.BL.To3(29);
                startPos.x -= 1.5f;
                startPos.y -= 0.7f;
                t.position = startPos;
                Robot2Y = startPos.y;

                float endPosX = GameBoardBound.BR.x + 1.5f;
                float distanceX = endPosX - startPos.x;
                // With corners at x -4 and 4, the path runs from -5.5 to 5.5, a distance of 11, so
                // the crossing takes 5.5 seconds.
                float duration = distanceX / 2f; // speed = 2
                t.DOMoveX(endPosX, duration).SetEaseLinear();

                yield return new WaitForSeconds(duration);

                // Hiding the robot makes the next Update reset Robot2X to float.MinValue.
                t.DOKill();
                t.SetGOActive(false);
            }
        }

        /// <summary>
        /// Only hides the robots and kills their tweens. Both coroutines keep running, so the
        /// robots reappear on their next cycle.
        /// </summary>
        void OnScreenAspectChange(ScreenAspect aspect)
        {
            _robot1.transform.DOKill();
            _robot1Pivot.SetGOActive(false);
            _robot1Pivot.DOKill();

            _robot2.SetGOActive(false);
            _robot2.transform.DOKill();
        }
        void OnJustWin()
        {
            // Ends both spawn loops, so no new walk or crossing starts. Only a crossing robot that
            // is currently visible is faded.
            StopAllCoroutines();

            if (_robot2.IsGOActiveSelf())
            {
                _robot2.DOFadeOut(1f);
            }
        }
    }
}
