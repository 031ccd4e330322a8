/*
 * Shows a completed achievement as a banner that slides in from one side of its parent, stays for
 * a while, slides back out and can destroy itself. AddInstant creates a dedicated panel, parents a
 * new notification to it and calls ShowWithTween. ShowWithTween sets the texts, places the banner
 * off-screen and schedules both the enter move and a delayed exit move, all on independent update
 * time. When the exit tween completes, it marks the notification complete, stops frame smoothing,
 * raises OnComplete and may destroy the object. If the object is destroyed before that, OnDestroy
 * raises OnDestroyBeforeComplete instead.
 */
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;

namespace Solitaire {

public class AchievementNotification : ScreenAspectHandler {
  const int _roundWidth = 32;
  const float _animEnterDuration = 0.5f;
  const float _animExitDuration = 0.5f;
  const float _remainDuration = 2f;
  /// <summary>
  /// The exit starts after the enter move plus the hold time: 0.5 + 2 = 2.5 seconds after
  /// ShowWithTween.
  /// </summary>
  const float _animExitStartTime = _animEnterDuration + _remainDuration;

  public UI2DSprite Back;
  public UILabel Title;
  public UILabel Goal;
  public UI2DSprite BadgePattern;

  bool _isInited;
  bool _wasCompleted;
  bool _destroyAfterTween;
  FpsSmooth _fpsSmooth;

  public System.Action OnComplete;

  /// <summary>
  /// ゲームの操作が止まったときは呼ばれるかどうか保証されないことに注意。
  /// </summary>
  public System.Action OnDestroyBeforeComplete;

  #region Instantiate

  /// <summary>
  /// Read live from the UIWidget, so it reflects the width set by AdjustWidth once Initialize has
  /// run.
  /// </summary>
  int _width => GetComponent<UIWidget>().width;
  static bool _isLeftHanded => UserSettings.IsLeftHand;

  /// <summary>
  /// すぐにtweenを再生して画面からいなくなるnotification。
  /// parentはinteractableでなければならない
  /// </summary>
  public static AchievementNotification AddInstant(UIRect parent, AchievementItem itemToShow) {
    UIPanel panel = NGUIHelper.NewPanel("AchievementNotificationPanel", parent.transform, UIConfig.InGameDepth.AchievementNotification);
    
    AchievementNotification notification = R.UI.InstantiateAchievementNotification();
    // Passing false keeps the prefab's local position and scale under the new panel instead of
    // preserving its world transform.
    notification.transform.SetParent(panel.transform, false);

    notification.ShowWithTween(itemToShow
      , /*destroyAfterTween:*/ true);

    // The panel is removed only after the exit tween completes, so the panel and the notification
    // go away together.
    notification.OnComplete += () => {
      Destroy(panel.gameObject);
    };

    return notification;
  }

  #endregion

  #region Calc Parameters

  int GetParentWidth() {
    return (int)transform.parent.GetComponent<UIRect>().GetLocalWidthByCorner();
  }

  /// <summary>
  /// Starts fully past the parent's edge on the entering side, with the extra _roundWidth hiding
  /// the overhanging back image. For example, with parent width 750 and banner width 750:
  /// right-handed gives -(375 + 750 + 32) = -1157, and left-handed gives 375 + 32 = 407.
  /// </summary>
  int GetStartX() {
    int halfParentWidth = GetParentWidth() / 2;
    if (_isLeftHanded) {
      return halfParentWidth + _roundWidth;
    } else {
      return -(halfParentWidth + _width + _roundWidth);
    }
  }

  /// <summary>
  /// Ends flush with the same edge. Right-handed, the banner's left side sits at -halfParentWidth;
  /// left-handed, its right side meets halfParentWidth (375 - 750 = -375 for the example above).
  /// </summary>
  int GetEndX() {
    int halfParentWidth = GetParentWidth() / 2;
    if (_isLeftHanded) {
      return halfParentWidth - _width;
    } else {
      return -halfParentWidth;
    }
  }

  /// <summary>
  /// Start and end share this Y, so both tweens move only horizontally.
  /// </summary>
  static int GetY() {
    return ScreenAspectHandler.IsTall() ? -440 : -320;
  }

  Vector2 GetStartPosition() {
    return new Vector2(GetStartX(), GetY());
  }

  Vector2 GetEndPosition() {
    return new Vector2(GetEndX(), GetY());
  }

  #endregion

  #region

  protected override void Start() {
    base.Start();
    Initialize();
  }

  /// <summary>
  /// Covers destruction with the panel or scene before the exit tween finished, so listeners
  /// waiting on completion can still react.
  /// </summary>
  void OnDestroy() {
    _fpsSmooth.Off();
    if (!_wasCompleted) {
      OnDestroyBeforeComplete.CheckAndCall();
    }
  }

  #endregion

  #region Initialize

  void Initialize() {
    // Guard so that Start and ShowWithTween, whichever runs first, perform the setup only once.
    if (_isInited) { return; }
    _isInited = true;

    AdjustWidth();
    AdjustForHand();
    ApplyTheme();
    // The badge spins on independent update time, like the slide tweens, so it keeps moving while
    // game time is scaled or paused.
    BadgePattern.transform.DOLocalRotateForever(2f, true).SetUpdate(isIndependentUpdate:true);
  }

  /// <summary>
  /// Tall screens stretch the banner to the parent's width; other aspects use a fixed 750.
  /// </summary>
  void AdjustWidth() {
    if (ScreenAspectHandler.IsTall()) {
      GetComponent<UIWidget>().width = GetParentWidth();
    } else {
      GetComponent<UIWidget>().width = 750;
    }
  }

  /// <summary>
  /// The back image overhangs by _roundWidth on the side facing into the screen, matching the
  /// _roundWidth offset in GetStartX.
  /// </summary>
  void AdjustForHand() {
    if (_isLeftHanded) {
      // arrange the back image horizontal-reversed to apply the offset for left hand
      Back.flip = UIBasicSprite.Flip.Horizontally;
      Back.leftAnchor.absolute = -_roundWidth;
      Back.rightAnchor.absolute = 2;
    } else {
      Back.flip = UIBasicSprite.Flip.Nothing;
      Back.leftAnchor.absolute = -2;
      Back.rightAnchor.absolute = _roundWidth;
    }
  }

  void ApplyTheme() {
    // Only the game and challenge scenes take the equipped deck theme color; other scenes keep the
    // sprite color and lower its alpha.
    bool isIngame = SceneLoader.IsGameScene() || SceneLoader.IsChallengeScene();
    if (isIngame) {
      // use theme color
      Color32 color = DeckThemeDB.Equipped.Get(ColorTag.PopupBG);
      Back.SetRGB(color);
    } else { // for golden box in home or release flow scene
      // make the background semi-transparent
      Back.alpha = 0.4f;
    }
  }

  #endregion

  #region Tweening

  public void ShowWithTween(AchievementItem itemToShow, bool destroyAfterTween) {
    // Needed here because ShowWithTween can run right after instantiation, before Start, as
    // AddInstant does.
    Initialize();

    _destroyAfterTween = destroyAfterTween;
    
    // set values
    Title.text = AchievementText.Title(itemToShow);
    Goal.text = AchievementEval.ResolveGoalString(itemToShow, preferShort:false);

    // rebuild animation
    transform.localPosition = GetStartPosition();
    PlayEnterTween();
    // Both tweens are created now. The exit one waits _animExitStartTime, so the whole sequence
    // runs without further calls.
    PlayExitTweenWithCompleteCallback();
  }

  void PlayEnterTween() {
    _fpsSmooth.On();
    transform.DOLocalMove(GetEndPosition(), _animEnterDuration).SetUpdate(isIndependentUpdate:true);
  }

  void PlayExitTweenWithCompleteCallback() {
    transform.DOLocalMove(GetStartPosition(), _animExitDuration)
      .SetDelay(_animExitStartTime)
      .SetUpdate(isIndependentUpdate:true)
      .OnComplete(() => {
        // Set before the Destroy below, so OnDestroy does not also raise OnDestroyBeforeComplete.
        _wasCompleted = true;
        _fpsSmooth.Off();
        OnComplete.CheckAndCall();
        if (_destroyAfterTween) {
          Destroy(gameObject);
        }
      });
  }

  #endregion
  #region Handling Events

  /// <summary>
  /// Kills the tweens on this transform; the badge rotation lives on BadgePattern's transform and
  /// keeps running. The banner is then resized, jumped to its end position, and the exit tween is
  /// rescheduled with its full 2.5 second delay, so OnComplete still fires once.
  /// </summary>
  protected override void OnScreenAspectChange(ScreenAspect aspect) {
    transform.DOKill();

    AdjustWidth();
    transform.localPosition = GetEndPosition();
    PlayExitTweenWithCompleteCallback();
  }

  #endregion
}

}
