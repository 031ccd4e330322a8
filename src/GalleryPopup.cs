/*
 * A gallery popup that shows one puzzle frame of a deck at a time. It lets the player page between
 * frames with arrows, buy single pieces with coins or the whole frame with cash, and share a
 * completed frame. `FillUserContents` sets `_showingFrame` and calls `ToggleStatus`, which picks
 * the widgets for the frame's Locked, OnProgress or Completed status. The unlock and complete
 * coroutines raise `_blockButtons` while they run so that arrow and buy clicks are ignored, then
 * clear it. The first successful share pays a one-time reward, which is remembered in preferences.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;


namespace Solitaire {


public class GalleryPopup : MonoBehaviour {
  public UIWidget TouchBlock;
  public UIWidget CloseButton;

  public UILabel Title;
  public UIWidget ArrowLeftButton, ArrowRightButton, ArrowRightGlow;
  public UIWidget CoinView, BuyCoinButton;
  public UILabel BuyCoinPrice;
  public UIWidget BuyCashButton;
  public UILabel BuyCashPrice;
  public UIWidget NoCoinSpeechBubble;
  public GameObject DescView;
  public UILabel Desc;
  public UILabel LockLabel;
  public GameObject CompleteGolds;
  public UIWidget CompleteBling1, CompleteBling2;

  public Transform FrameAnchor;
  public GalleryFrame Frame;
  public UIWidget FrameTada;
  public GameObject ShareButtons;
  public UILabel ShareLabel;
  public UIWidget ShareWithFB, ShareWithTwitter, ShareWithOther;
  public GameObject ShareBonus;

  public Animator FrameAnim;
  public Animator ShareButtonsAnim;
  /// <summary>
  /// Persisted flag for whether the one-time share reward has been paid. It is read by
  /// `ToggleShareBonus` and `CoroutineAfterShare`, and is set only by `CoroutineAfterShare`.
  /// </summary>
  private static readonly PrefCacheBool _isShareRewarded =
      new PrefCacheBool("Gallery_IsShareRewarded", false);

  /// <summary>
  /// Raised only when an arrow click changes the frame, not when `Awake` picks the first frame.
  /// </summary>
  public static Action<GalleryFrameKey> OnChangeFrame;

  /// <summary>
  /// Passes the deck from `Open` to `Awake`, because `Open` sets it before instantiating the popup.
  /// `Awake` resets it to Invalid once it has been read.
  /// </summary>
  public static DeckId DeckToShow = DeckId.Invalid;

  /// <summary>
  /// Fades the touch blocker to 0.99 over 0.3s, holds it there for `value` seconds, then fades it
  /// back to 0.92. Assigning the property again kills the pending fades, so a long hold such as
  /// 10000 lasts until the next assignment.
  /// </summary>
  private float _touchBlockDimTimeLeft {
    set {
      TouchBlock.DOKill();
      TouchBlock.DOAlpha(0.99f, 0.3f);
      TouchBlock.DOAlpha(0.92f, 0.3f).SetDelay(value);
    }
  }
  private GalleryFrameKey _showingFrame;
  private GalleryPopupFX_FrameRotate _fxFrameRotate;
  /// <summary>
  /// Checked by `RegisterCallback`'s wrapper, so it blocks the arrow and buy buttons only; the
  /// close and share buttons ignore it.
  /// </summary>
  private bool _blockButtons;
  private const string _twitterDownloadLink =
      "https://play.google.com/store/apps/details?id=com.twitter.android";

  private FpsSmooth _fpsSmooth;


  private void CreateFXs() {
    _fxFrameRotate = new GalleryPopupFX_FrameRotate(FrameAnchor);
  }

  private void UpdateAnim() {
    _fxFrameRotate.Update();
    if (FrameTada.IsGOActiveSelf()) {
      FrameTada.Invalidate(true);
    }
    if (ShareButtons.activeSelf) {
      ShareLabel.Invalidate(false);
    }
  }

  /// <summary>
  /// Started from `FillUserContents` when the new-frame marker is set. It hides the arrows, buy
  /// buttons and lock label, fires the animator's "Unlock" trigger, and plays the sound at 0.5s.
  /// The controls come back about 0.64s after the start.
  /// </summary>
  private IEnumerator PlayUnlockAnim() {
    _blockButtons = true;
    HideArrowButtons();
    HideBuyButtons();
    HideLockLabel();
    
    FrameAnim.SetTrigger("Unlock");
    _touchBlockDimTimeLeft = 0.6f;
    yield return new WaitForSeconds(0.5f);

    SoundPlayer.PlaySE(R.Gallery.SEUnlock, 0.8f);
    yield return new WaitForSeconds(0.14285715f);

    ShowArrowButtons();
    ShowBuyButtons();
    _blockButtons = false;
  }

  /// <summary>
  /// `gotPieces` is null after a coin purchase, because that piece is already drawn and the
  /// assembly step is skipped. When it is not null, the array is shuffled in place so the pieces
  /// appear in random order. The back key is bound to do nothing, and the dim is held for the whole
  /// sequence; both are released at the end.
  /// </summary>
  private IEnumerator PlayCompleteAnim(int[] gotPieces) {
    _blockButtons = true;
    BackKeyBinder.PushDoNothing(this);
    _fpsSmooth.On();
    _touchBlockDimTimeLeft = 10000f;
    HideArrowButtons();
    HideBuyButtons();

    if (gotPieces != null) {
      gotPieces.Shuffle();
    }
    
    yield return PlayCompleteAnim_Assemble(gotPieces);
    yield return new WaitForSeconds(1.2f);
    yield return PlayCompleteAnim_Tada();
    StartCoroutine(PlayCompleteAnim_Bling());
    
    _touchBlockDimTimeLeft = 0.5f;
    yield return new WaitForSeconds(1f);
    ShowArrowButtons();
    ShareButtons.SetActive(true);
    ToggleShareBonus(true);
    _blockButtons = false;
    BackKeyBinder.Erase(this);
    _fpsSmooth.Off();
  }

  /// <summary>
  /// Shows the bonus badge only while the share buttons are up and the reward is unpaid. Hiding it
  /// kills its tweens first.
  /// </summary>
  private void ToggleShareBonus(bool canShow) {
    if (!canShow) {
      ShareBonus.transform.DOKill();
      ShareBonus.SetActive(false);
      return;
    }

    bool needAction = !_isShareRewarded;

    // The badge is already in the wanted state, so its running bob tween is left alone.
    if (ShareBonus.activeSelf == needAction) {
      return;
    }
    
    ShareBonus.SetActive(needAction);
    Transform t = ShareBonus.transform;
    t.DOKill();

    if (!needAction) {
      return;
    }
    
    // The badge pops from scale 0 to 1 after a 1s delay, then bobs 4 units down and back without
    // end.
    t.SetLocalScale0();
    t.DOScale1(0.4f).SetDelay(1f);
    t.DOLocalMoveY(-4f, 1.5f).SetRelative()
        .SetEaseInOutFlashForever();
  }

  private IEnumerator PlayCompleteAnim_Assemble(int[] gotPieces) {
    if (gotPieces == null) yield break;

    int totalPieces = gotPieces.Length;
    // Bigger puzzles use shorter steps. For example, 12 pieces fall in the under-20 band, giving
    // 0.15s per piece and about 1.8s in total.
    float delayTime = CompleteAnimPuzzleDelay(totalPieces);
    WaitForSeconds delay = new WaitForSeconds(delayTime);

    for (int i = 0; i != gotPieces.Length; ++i) {
      Frame.Show(gotPieces[i], anim: true);
      yield return delay;
    }
  }

  private IEnumerator PlayCompleteAnim_Tada() {
    SoundPlayer.PlayMusic(R.Gallery.MusicComplete, 0.8f);
    FrameAnim.SetTrigger("Complete");
    yield return new WaitForSeconds(3f);

    // Redraws the whole frame and switches the widgets to Completed. `triggerAnim` is false so the
    // animator stays in its "Complete" state rather than getting "Reset".
    Frame.Show(_showingFrame);
    ToggleStatus(GalleryFrameStatus.Completed, triggerAnim: false);
    yield return new WaitForSeconds(0.6f);
  }

  private IEnumerator PlayCompleteAnim_Bling() {
    // The right arrow glows to point to the next frame, unless this is the deck's last frame.
    if (!_showingFrame.IsLast()) {
      ShowArrowRightGlow();
    }

    yield return null;

    ShowCompleteBling(CompleteBling1);
    yield return new WaitForSeconds(0.3f);
    ShowCompleteBling(CompleteBling2);
  }

  private static void ShowCompleteBling(UIWidget w) {
    Transform blingTrans = w.transform;
    blingTrans.SetLocalScale0();
    w.SetGOActive(true);
    blingTrans.DOScale(3f, 0.3f);
    w.DOFadeIn(0.3f);

    // Needs a child named "Cross" carrying a `UI2DSpriteAnimation`; that animation is enabled on
    // each show.
    Transform cross = blingTrans.FindChild("Cross");
    UI2DSpriteAnimation uiSpriteAnim =
        cross.GetComponent<UI2DSpriteAnimation>();
    uiSpriteAnim.enabled = true;
  }

  private static void HideCompleteBling(UIWidget w) {
    w.DOKill();
    w.transform.DOKill();
    w.SetGOActive(false);
  }

  private float CompleteAnimPuzzleDelay(int totalPieces) {
    if (totalPieces < 5) return 0.40f;
    if (totalPieces < 10) return 0.20f;
    if (totalPieces < 20) return 0.15f;
    if (totalPieces < 40) return 0.10f;
    return 0.02f;
  }

  private void HideArrowButtons() {
    ArrowLeftButton.DOKill();
    ArrowRightButton.DOKill();
    // Killing first stops an unfinished fade-in from fighting the fade-out. Each arrow is
    // deactivated once its fade ends.
    ArrowLeftButton.DOFadeOut(0.3f).OnCompleteDeactivate(ArrowLeftButton.gameObject);
    ArrowRightButton.DOFadeOut(0.3f).OnCompleteDeactivate(ArrowRightButton.gameObject);
  }

  private void ShowArrowButtons() {
    ArrowLeftButton.DOKill();
    ArrowRightButton.DOKill();
    ArrowLeftButton.SetGOActive(true);
    ArrowRightButton.SetGOActive(true);
    ArrowLeftButton.DOFadeIn(0.3f);
    ArrowRightButton.DOFadeIn(0.3f);
  }

  private void ShowBuyButtons() {
    ShowBuyButton(CoinView);
    ShowBuyButton(BuyCoinButton);
    ShowBuyButton(BuyCashButton);
  }

  private void HideBuyButtons() {
    HideBuyButton(CoinView);
    HideBuyButton(BuyCoinButton);
    HideBuyButton(BuyCashButton);
  }

  private static void ShowBuyButton(UIWidget w) {
    Transform wt = w.transform;
    wt.SetLocalScale(0.8f);
    w.SetGOActive(true);
    w.DOFadeIn(0.2f / 1.4f);
    wt.DOScaleXY(1f, 0.4f / 1.4f).SetEase(Ease.OutBack);
  }

  /// <summary>
  /// Resets scale and alpha to 1 after deactivating, so a later plain `SetGOActive` from
  /// `ToggleStatus` shows the button at full size without animation.
  /// </summary>
  private static void HideBuyButton(UIWidget w) {
    w.SetGOActive(false);
    var wt = w.transform;
    wt.DOKill();
    wt.SetLocalScale1();
    w.DOKill();
    w.alpha = 1f;
  }

  private void HideLockLabel() {
    LockLabel.DOKill();
    LockLabel.SetGOActive(true);
    // The fade is 0.3/0.7, about 0.43s. Alpha is restored after deactivation so the next lock
    // shows the label opaque.
    LockLabel.DOFadeOut(0.3f / 0.7f).OnComplete(delegate {
      LockLabel.SetGOActive(false);
      LockLabel.alpha = 1f;
    });
  }

  private void ShowArrowRightGlow() {
    ArrowRightGlow.DOKill();
    ArrowRightGlow.SetGOActive(true);
    ArrowRightGlow.DOFadeIn(0.3f / 1.5f);
    ArrowRightGlow.DOAlpha(0.7f, 1.5f).SetDelay(0.3f / 1.5f)
        .SetEaseInOutFlashForever();
  }

  private void HideArrowRightGlow() {
    if (!ArrowRightGlow.IsGOActiveSelf()) return;
    
    ArrowRightGlow.DOKill();
    ArrowRightGlow.DOFadeOut(0.4f).OnCompleteDeactivate(ArrowRightGlow.gameObject);
  }

  private void ShowNoCoinSpeechBubble() {
    NoCoinSpeechBubble.DOKill();
    GameObject bubbleGo = NoCoinSpeechBubble.gameObject;

    // A second tap while the bubble is visible skips the fade-in but restarts the 1s hold before
    // the fade-out, because `DOKill` removed the previous one.
    if (!bubbleGo.activeSelf) {
      bubbleGo.SetActive(true);
      NoCoinSpeechBubble.DOFadeIn(0.2f);
    } else {
      NoCoinSpeechBubble.alpha = 1f;
    }

    NoCoinSpeechBubble.DOFadeOut(0.4f).SetDelay(1f)
        .OnCompleteDeactivate(bubbleGo);
  }

  private void HideNoCoinSpeechBubbleImmediate() {
    GameObject bubbleGo = NoCoinSpeechBubble.gameObject;
    if (!bubbleGo.activeSelf) return;

    NoCoinSpeechBubble.DOKill();
    bubbleGo.SetActive(false);
  }

  /// <summary>
  /// Wraps the callback so clicks during unlock or complete animations do nothing.
  /// </summary>
  private void RegisterCallback(UIWidget button, Action callback) {
    button.SetOnClick(delegate {
      if (_blockButtons) return;
      callback();
    });
  }

  private void RegisterCallbacks() {
    CloseButton.SetOnClick(Close);

    RegisterCallback(ArrowLeftButton, OnClickArrowLeft);
    RegisterCallback(ArrowRightButton, OnClickArrowRight);
    RegisterCallback(BuyCoinButton, OnClickBuyCoin);
    RegisterCallback(BuyCashButton, OnClickBuyCash);
    ShareWithFB.SetOnClick(OnClickShareWithFB);
    ShareWithTwitter.SetOnClick(OnClickShareWithTwitter);
    ShareWithOther.SetOnClick(OnClickShareWithOther);
  }

  private void OnClickArrowLeft() {
    GalleryFrameKey nextFrameKey = GalleryHelper.GetFrameToShowPrev(_showingFrame);
    FillUserContents(nextFrameKey, callbackOnChange: true);

    // The left arrow swings the frame counter-clockwise and the right arrow swings it clockwise,
    // each starting from amplitude 1.
    _fxFrameRotate.ResetAndGo(amplitude: 1f, clockwise: false);
    AfterArrowClick();
  }

  private void OnClickArrowRight() {
    GalleryFrameKey nextFrameKey = GalleryHelper.GetFrameToShowNext(_showingFrame);
    FillUserContents(nextFrameKey, callbackOnChange: true);

    _fxFrameRotate.ResetAndGo(amplitude: 1f, clockwise: true);
    AfterArrowClick();
  }

  /// <summary>
  /// Clears the previous frame's glow, speech bubble and bling effects so they do not carry over to
  /// the newly shown frame.
  /// </summary>
  private void AfterArrowClick() {
    HideArrowRightGlow();
    HideNoCoinSpeechBubbleImmediate();
    HideCompleteBling(CompleteBling1);
    HideCompleteBling(CompleteBling2);
  }

  private void OnClickBuyCoin() {
    // If the wallet cannot afford a piece, only the speech bubble shows and no purchase is tried.
    if (!Wallet.CanBuyGalleryPuzzle()) {
      ShowNoCoinSpeechBubble();
      return;
    }

    // Null means the purchase failed. Otherwise the new piece animates in, and the complete
    // sequence starts if that piece finished the frame.
    int? newPiece = GalleryShop.TryBuyPuzzle(_showingFrame);
    if (newPiece != null) {
      Frame.Show(newPiece.Value, anim: true);
      if (MyGallery.IsCompleted(_showingFrame)) {
        StartCoroutine(PlayCompleteAnim(gotPieces: null));
      }
    } else {
      Debug.LogError("buy failed");
    }
  }

  private void OnClickBuyCash() {
    // The shop runs its own UI and calls back with the pieces it granted, which the complete
    // animation then assembles.
    GalleryShop.TryBuyCompleteFrameWithUI(_showingFrame, delegate(int[] gotPieces) {
      StartCoroutine(PlayCompleteAnim(gotPieces));
    }, null);
  }

  private static string GetShareText() {
    string tempBody = GameText.Get("friends_code_request_body");
    return tempBody.Replace("{{DownloadLink}}",
        "http://game.example/app.html");
  }

  private static void CaptureScreenShot(Action<bool, string> callback) {
    ScreenShotUtil.Capture("gallery.png", callback);
  }

  private void OnClickShareWithFB() {
    if (!NetworkHelper.CheckReachableAndOpenNoInternet()) {
      return;
    }

    string link = "http://game.example/share/" +
        _showingFrame.ToShareSubUrl();
    Debug.Log("share: " + link);

    Facebook.Unity.FB.ShareLink(
        new Uri(link),
        contentTitle: GameText.Get("share_title"),
        contentDescription: string.Empty);
    PlayAfterShare();
  }

  private void OnClickShareWithTwitter() {
    if (!NetworkHelper.CheckReachableAndOpenNoInternet()) {
      return;
    }

    // The screenshot is captured asynchronously and the rest runs in the callback. If the native
    // tweet share returns false, the stored download link is opened instead and no reward is
    // played.
    CaptureScreenShot(delegate (bool success, string savePath) {
      if (!success) return;

      bool ok = TwitterNativeShare.Share(GetShareText(), url: null,
          imgPath: savePath);
      if (ok) {
        PlayAfterShare();
        return;
      }

      Application.OpenURL(_twitterDownloadLink);
    });
  }

  private void OnClickShareWithOther() {
    if (!NetworkHelper.CheckReachableAndOpenNoInternet()) {
      return;
    }

    string title = GameText.Get("share_title");
    string dialogTitle = GameText.Get("gallery_share_dialog_title");
    NativeShare.ShareScreenShotWithText(title, GetShareText(), "gallery.png", dialogTitle);
    PlayAfterShare();
  }

  private void PlayAfterShare() {
    StartCoroutine(CoroutineAfterShare());
  }

  private IEnumerator CoroutineAfterShare() {
    // Snapshot taken before the wait, so the coin-view trigger is decided by the state at the
    // moment of sharing.
    bool wasShareRewarded = _isShareRewarded.Get();

    yield return CoroutineConst.WaitFor_1_Second;

    if (ShareBonus.activeSelf) {
      ShareBonus.transform.DOKill();
      ShareBonus.transform.DOScale0(0.3f);
    }

    if (!wasShareRewarded) {
      ShareButtonsAnim.SetTrigger("ShowCoinView");
      yield return new WaitForSeconds(1.7f);
      
      // Checked again after the 1.7s wait so that two quick shares cannot both pay the reward.
      if (!_isShareRewarded.Get()) {
        _isShareRewarded.Set(true);
        Wallet.GiveForShareGallery();
      }
    }
  }

  public static GalleryPopup Open(DeckId deckToShow) {
    DeckToShow = deckToShow;

    // Parented under the current `UIRoot` without keeping world position, so the prefab's local
    // layout is used.
    GalleryPopup p = R.Gallery.InstantiatePopup();
    p.transform.SetParent(UIRoot.cur.transform, false);
    
    return p;
  }

  /// <summary>
  /// Counts enabled popups: `OnEnable` increments it and `OnDisable` decrements it, so `IsShowing`
  /// is true while any popup is active.
  /// </summary>
  private static int _isShowing;
  public static bool IsShowing { get { return _isShowing != 0; } }
  private void OnEnable() {
    _isShowing += 1;
  }
  private void OnDisable() {
    _fpsSmooth.Off();
    _isShowing -= 1;
  }

  private void Awake() {
    // Opening without a valid deck logs an error and falls back to the default deck.
    if (DeckIdHelper.IsInvalid(DeckToShow)) {
      Debug.LogError("show invalid deck");
      DeckToShow = DeckId.Default;
    }

    RegisterCallbacks();
    FillStaticContents();
    GalleryFrameKey key;
    // When the deck's last frame is complete, the popup opens on frame 0; otherwise it opens on
    // the frame `MyGallery` reports as in progress.
    if (MyGallery.IsCompleted(GalleryFrameKey.Last(DeckToShow))) {
      key = new GalleryFrameKey(DeckToShow, 0);
    } else {
      int onProgressIdx = MyGallery.FindOnProgress(DeckToShow);
      key = new GalleryFrameKey(DeckToShow, onProgressIdx);
    }
    FillUserContents(key, callbackOnChange: false);
    CreateFXs();

    DeckToShow = DeckId.Invalid;
    BuyCoinButton.GetComponent<UIButtonScale>().ResetScaleTo1();
    BuyCashButton.GetComponent<UIButtonScale>().ResetScaleTo1();

    // Opening the gallery advances the complete-all achievement group if that step is currently in
    // progress.
    AchievementKey achCompleteAll =
        new AchievementKey("UnlockGallery", AchievementIdx.Unlock_CompleteAll);
    if (AchievementUserState.IsOnProgress(achCompleteAll)) {
      AchievementUserState.TryProgressToNext(achCompleteAll.Group);
    }
  }

  private void FillStaticContents() {
    BuyCoinPrice.text = Economy.PriceOfGalleryPuzzle.ToString();
    // Falls back to the given text when the store price has not been cached.
    BuyCashPrice.text = IAPPriceCache.GetOrDefault("frame.complete", "$0.99");
  }
  
  /// <summary>
  /// Single entry point for switching frames. It updates the key, title, frame and status widgets,
  /// plays the unlock animation if the frame carries a new marker, and optionally notifies
  /// `OnChangeFrame`.
  /// </summary>
  private void FillUserContents(GalleryFrameKey key, bool callbackOnChange) {
    _showingFrame = key;
    Title.text = GalleryText.Title(key);
    Frame.Show(key);
    ToggleStatus(MyGallery.GetStatus(key), triggerAnim: true);

    if (MyNewMarkers.GalleryFrame.Check(key)) {
      StartCoroutine(PlayUnlockAnim());
    }

    if (callbackOnChange) {
      OnChangeFrame.CheckAndCall(key);
    }
  }

  /// <summary>
  /// Locked shows the lock label, OnProgress shows the coin view and buy buttons, and Completed
  /// shows the description, gold decoration and share buttons. Any other status hides all of them.
  /// </summary>
  private void ToggleStatus(GalleryFrameStatus status, bool triggerAnim) {
    bool hasUnlockTag = status == GalleryFrameStatus.Locked;
    bool onProgress = status == GalleryFrameStatus.OnProgress;
    bool completed = status == GalleryFrameStatus.Completed;

    if (triggerAnim) {
      if (hasUnlockTag) {
        FrameAnim.SetTrigger("Lock");
      } else {
        FrameAnim.SetTrigger("Reset");
      }
    }

    LockLabel.SetGOActive(hasUnlockTag);
    CoinView.SetGOActive(onProgress);
    BuyCoinButton.SetGOActive(onProgress);
    BuyCashButton.SetGOActive(onProgress);
    DescView.SetActive(completed);
    if (completed) {
      Desc.text = GalleryText.Desc(_showingFrame);
    }
    CompleteGolds.SetActive(completed);
    // The share block is touched only on a change, so staying on a completed frame does not replay
    // the bonus pop or reset the share animator.
    if (ShareButtons.activeSelf != completed) {
      ShareButtons.SetActive(completed);
      ToggleShareBonus(completed);
      if (completed) {
        ShareButtonsAnim.SetTrigger("Reset");
      }
    }
  }

  private void Update() {
    UpdateAnim();
  }

  private void Close() {
    Destroy(gameObject);
  }
}


} // end namespace Solitaire
