/*
 * Positions a ground decoration at the bottom centre of the board, with the scale and Y offset
 * chosen by screen aspect. When the result appears, it slides by the ceremony layout offset. If
 * HideOnCeremonyStart is set, it instead sinks and deactivates when the ceremony starts.
 */
using DG.Tweening;
using UnityEngine;

namespace Solitaire {
public class FXGround : ScreenAspectHandler {
  public float TallScale = 1.0f;
  public float WideScale = 1.0f;

  public float TallOffsetYOnStart;
  public float WideOffsetYOnStart;

  public float TallOffsetYOnResult;

  public bool HideOnCeremonyStart;

  void Awake() {
    // The handlers are static events, so OnDestroy must remove them.
    GameBroadcast.OnResultAppear += OnResultAppear;
    GameBroadcast.OnCeremonyStart += OnCeremonyStart;
  }

  void OnDestroy() {
    GameBroadcast.OnResultAppear -= OnResultAppear;
    GameBroadcast.OnCeremonyStart -= OnCeremonyStart;
  }

  protected override void Start() {
    base.Start();

    ChangeScreenAspect(ScreenAspectHandler.Cur);
  }

  void OnCeremonyStart() {
    if (HideOnCeremonyStart) {
      Hide();
    }
  }

  void Hide() {
    // Stops any running tween, such as the result move, before sinking.
    transform.DOKill();
    // Drops 5 units over 0.5 s, then deactivates the object.
    transform.DOLocalMoveY(-5f, 0.5f).SetRelative().SetEaseLinear().OnCompleteDeactivate(gameObject);
  }

  protected override void OnScreenAspectChange(ScreenAspect aspect) {
    Vector2 startPos = GetStartPos(aspect);
    startPos.y += ScreenAspectHelper.Switch(aspect, TallOffsetYOnStart, WideOffsetYOnStart);
    transform.SetLocalPosXY(startPos);

    transform.SetLocalScale(ScreenAspectHelper.Switch(aspect, TallScale, WideScale));
  }

  void OnResultAppear() {
    // Grounds that hide at the ceremony skip the result move.
    if(HideOnCeremonyStart) {
      return;
    }

    ScreenAspect aspect = ScreenAspectHandler.Cur;
    var endPos = GetEndPos(aspect);
    // Only tall aspects get the extra result offset.
    if(ScreenAspectHelper.IsTall(aspect)) {
      endPos.y += TallOffsetYOnResult;
    }

    TweenForResult(transform, endPos);
  }

  public static Vector2 GetStartPos(ScreenAspect aspect) {
    // The aspect argument is unused, so every aspect starts from the same point.
    return new Vector2(GameBoardBound.CenterX, GameBoardBound.Bottom);
  }

  public static Vector2 GetEndPos(ScreenAspect aspect) {
    return GetStartPos(aspect) + AnimCeremonyLayout.CalculateMoveOffset(aspect);
  }

  public static void TweenForResult(Transform t, Vector2 endPos) {
    t.DOLocalMoveXY(endPos, 1f).SetDelay(0.05f);
  }
}
}
