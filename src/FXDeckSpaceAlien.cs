/*
 * Runs one alien effect. It slides in along a direction taken from its own rotation, then loops a
 * look-around animation. A tap, or a robot position close by, makes it slide back out and destroy
 * itself. The shared _state field keeps the appear coroutine, Update and EscapeAndDestroy from
 * undoing each other.
 */
using System.Collections;
using UnityEngine;
using GAF.Core;
using GAFInternal.Core;
using DG.Tweening;

namespace Solitaire
{
    // 宇宙宇宙人
    public class FXDeckSpaceAlien : MonoBehaviour
    {
        enum State
        {
            Appear,
            Lookaround,
            Escape,
        }
        State _state;
        GAFBakedMovieClip _clip;
        Vector2 _dir;

        void Awake()
        {
            _clip = GetComponent<GAFBakedMovieClip>();
            float angle = transform.GetLocalAngle() + 90;
            _dir = UnityHelper.DegTo2(angle);
            StartCoroutine(CoroutinePlay());
        }

        void Update()
        {
            // ひたすらキョロキョロする
            if(_state == State.Lookaround && _clip.currentFrameNumber >= 24)
            {
                _clip.gotoAndPlay(2);
            }

            // ロボットと重なったら逃げる
            if (_state != State.Escape)
            {
                Vector3 pos = transform.position;
                float hy = FXDeckSpaceRobotSpawner.Robot2Y;
                // The robot overlap box is at most 3 above Robot2Y, with x strictly between
                // Robot2X-2 and Robot2X+3; with Robot2X at 0 that is -2 < x < 3.
                if (pos.y <= hy + 3)
                {
                    float x = pos.x;
                    float hx = FXDeckSpaceRobotSpawner.Robot2X;
                    if (x > hx - 2f && x < hx + 3f)
                    {
                        EscapeAndDestroy(true);
                    }
                }
            }

            // タップされたら逃げる
            if (_state != State.Escape)
            {
                bool touch = GameCamerasHelper.HasWorldTouchInsideSquare(transform, 0.5f);
                if (touch)
                {
                    EscapeAndDestroy(true);
                }
            }
        }

        IEnumerator CoroutinePlay()
        {
            var t = transform;

            // 出現
            _state = State.Appear;
            {
                Vector2 jumpDist = _dir * 1.2f;
                // Steps back by the jump distance and tweens the same relative amount forward, so
                // the alien ends where it was spawned, overshooting slightly with OutBack.
                t.MoveLocalPos(-jumpDist);
                t.DOLocalMove(jumpDist, 0.5f).SetEase(Ease.OutBack).SetRelative();
                SoundPlayer.PlaySE(GameModSpace.SEAlienAppear, 0.55f);
                yield return new WaitForSeconds(0.5f);
            }

            // EscapeAndDestroy may run during the 0.5 second wait; this check keeps its Escape
            // state from being overwritten.
            if (_state == State.Appear)
            {
                // キョロキョロし繰り返す
                _state = State.Lookaround;
                _clip.gotoAndPlay(2);
            }

            // 逃げたら自然に移動して死ぬ。
        }

        public void EscapeAndDestroy(bool animate)
        {
            if (_state == State.Escape) return;  // 自己矛盾しない
            _state = State.Escape;

            var t = transform;
            // Kills the appear tween so the two relative moves do not add up.
            t.DOKill();
            t.DOLocalMove(-_dir, 0.4f).SetEase(Ease.InBack).SetRelative().SetDelay(0.3f).OnComplete(delegate {
                Destroy(gameObject);
            });

            if (animate)
            {
                _clip.gotoAndPlay(25);
                t.DOCallbackSlow(0.3f, delegate {
                    SoundPlayer.PlaySE(GameModSpace.SEAlienDisappear, 0.6f);
                });
            }
        }
    }
}
