/*
 * Moves a card around the board in a bouncing arc, stepping it in FixedUpdate after Play starts
 * it. Play records a start time, the current position and a ground level, then queues a small
 * first jump. FixedUpdate waits out the delay, advances the state machine in JumpProcess and
 * writes the position back to the transform. Each step moves X by _xSpeed, reversing it at the
 * board's left and right bounds. Y rises with a shrinking _delta and falls with a growing one
 * until it hits the ground and relaunches.
 */
using UnityEngine;

namespace Solitaire
{
  public class CardBounce : MonoBehaviour
  {
    //--------------------------------------------------
    // 変数
    //--------------------------------------------------
    public enum State
    {
      Idle,     // 待機
      Jumping,  // ジャンプ中
      Falling,  // 落下中
    }

    /// <summary>
    /// Changed only by DoJump and JumpProcess.
    /// </summary>
    private State _state;
    private float _jumpSpeed    = 0.3f;
    private float _xSpeed       = 0.2f;
    /// <summary>
    /// Working position: the transform is written from these only at the end of each FixedUpdate.
    /// </summary>
    private float _posX = 0;
    private float _posY = 0;
    /// <summary>
    /// Vertical step per fixed frame: it shrinks by _jumpAccel while rising and grows by it while
    /// falling.
    /// </summary>
    private float _delta;
    private float _groundY = -3.3f;
    private const float _normalJumpSpeed = 0.3f;  // 通常ジャンプの強さ
    private const float _jumpAccel = 0.008f;      // ジャンプ加速度

    private bool _isPlaying    = false;
    private bool _isFirstJump  = true;

    private float _startTime;
    private float _waitingTime;
    private int _bounceCount;

    //--------------------------------------------------
    // オブジェクト生成時処理
    //--------------------------------------------------
    private void Start()
    {
    }

    /// <summary>
    /// アニメーション再生
    /// </summary>
    public void Play(float waitTime, float xSpeed)
    {
      _isPlaying = true;

      _startTime   = Time.time;
      _waitingTime = waitTime;

      _posX = this.transform.localPosition.x;
      _posY = this.transform.localPosition.y;
      // Ground is the negative of the world camera's orthographic size, which replaces the -3.3
      // initial value.
      _groundY = -GameCameras.World.orthographicSize;
      _xSpeed = xSpeed;

      // The first jump launches at 0.1, and on landing _isFirstJump raises later bounces to
      // _normalJumpSpeed.
      DoJump(0.1f);
    }

    //--------------------------------------------------
    // フレームアップデート
    //--------------------------------------------------
    private void FixedUpdate()
    {
      if (!_isPlaying) return;

      // Nothing moves until waitTime seconds after Play.
      if (_startTime + _waitingTime> Time.time) return;

       //カードバウンド処理
      JumpProcess();

      // Releasing Space relaunches at 0.4 on a coin flip; resetting _isFirstJump makes the next
      // landing drop back to 0.3.
      if (Input.GetKeyUp(KeyCode.Space))
      {
        if (Sample.FlipACoin())
        {
          _isFirstJump = true;
          DoJump(0.4f);
        }
      }

      // カードの位置調整
      this.transform.SetLocalPosXY(_posX, _posY);
    }

    //--------------------------------------------------
    // Doジャンプ
    //--------------------------------------------------
    private void DoJump(float jumpSpeed)
    {
      _jumpSpeed = jumpSpeed;
      _state     = State.Jumping;
      _delta     = _jumpSpeed;
    }

    //--------------------------------------------------
    // Xの移動処理
    //--------------------------------------------------
    private void MoveX()
    {
      // Margin inside each wall; at 0 the card turns exactly at the bounds.
      float err = 0.0f;

      _posX += _xSpeed;
      // 左の壁
      if(_xSpeed < 0 && _posX < GameBoardBound.Left + err)
      {
        _xSpeed = -(_xSpeed);
        _bounceCount += 1;
      }

      // 右の壁
      if(_xSpeed > 0 && _posX > GameBoardBound.Right - err)
      {
        _xSpeed = -(_xSpeed);
        _bounceCount += 1;
      }

    }

    //--------------------------------------------------
    // ジャンプ処理
    //--------------------------------------------------
    private void JumpProcess()
    {
      switch (_state)
      {
        case State.Idle: // 待機中
          // In Idle, a card still above ground keeps drifting in X and sinks by the last _delta
          // until it snaps to ground.
          if (_posY > _groundY)
          {
            MoveX();

            if (_posY >= _jumpAccel)
            {
              _posY -= _delta;
            }
            else
            {
              _posY = _groundY;
            }
          }

          break;

        case State.Jumping: // ジャンプ中
          MoveX();
          _posY += _delta; // 上昇
          // A 0.3 launch stays in this branch while _delta is positive, about 38 steps (0.3 /
          // 0.008), before switching to Falling.
          if (_delta > 0)
          {
            _delta -= _jumpAccel;
          }
          else
          {
            _state = State.Falling;
          }

          break;

        case State.Falling: // 降下中
          MoveX();
          _posY -= _delta; // 下降
          if (_posY > _groundY)
          {
            _delta += _jumpAccel;
          }
          else
          {
            // Landing clamps Y to ground. A _jumpSpeed below 0.1 stops the card in Idle; otherwise
            // it relaunches at full _jumpSpeed, so bounce height does not decay.
            _posY = _groundY;
            if (_jumpSpeed < 0.1f)
            {
              _state = State.Idle;
            }
            else
            {

              if (_isFirstJump)
              {
                _jumpSpeed    = _normalJumpSpeed;
                _isFirstJump  = false;
              }
              _delta      = _jumpSpeed;
              _state      = State.Jumping;
            }
          }
          break;
      }
    }
  }
}
