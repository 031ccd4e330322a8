/*
 * Shows achievement notifications one at a time from a first-in, first-out list of keys. Keys
 * arrive from the achievement completion event, wired in the static constructor, or from
 * EnqueueAndPlay. DequeueAndPlay starts the next one only when nothing is playing, the list has
 * entries and neither the ignore flag nor Paused is set. Each shown notification chains to the
 * next on completion, and Update retries so that entries held back by Paused play later.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace Solitaire {

/// <summary>
/// The actual achievement things are in AchievmenetProcessor and UserAchievement.
/// </summary>
[UsedImplicitly]
public static class AchievementNotificationQueue {
  static bool _isPlayingQueue;
  static List<AchievementKey> _reservedNotifications = new List<AchievementKey>();
  static readonly SetFlag _ignore = new SetFlag();
  public static readonly SetFlag Paused = new SetFlag();

  /// <summary>
  /// All four conditions must hold; a failing one leaves the list intact for a later Update.
  /// </summary>
  static bool _canPlay => !_isPlayingQueue && !_reservedNotifications.Empty() && !_ignore && !Paused;

  static AchievementNotificationQueue() {
    AchievementEvents.OnCompleteItem += OnCompleteItem;
  }

  public static void Init() {
  }

  public static void Update() {
    DequeueAndPlay();
  }

  public static void Clear() {
    _reservedNotifications.Clear();
  }

  public static void SetIgnoreAndClear(string key) {
    // The string's hash code is what gets stored, so RemoveIgnore must receive the same string.
    // Pending entries are dropped along with setting the flag.
    _ignore.TrySet(key.GetHashCode());
    Clear();
  }

  public static void RemoveIgnore(string key) {
    _ignore.TryRemove(key.GetHashCode());
  }

  public static void EnqueueAndPlay(AchievementKey key) {
    _reservedNotifications.Add(key);
    DequeueAndPlay();
  }

  /// <returns>
  /// true if removed an item and played.
  /// </returns>
  static bool DequeueAndPlay() {
    if (!_canPlay) { return false; }

    UIRoot root = UIRoot.cur;
    if (root == null) { Debug.LogError("no UIRoot"); return false; } 

    AchievementItem anItemToShow = null;
    // Keys that AchievementDB cannot resolve are discarded. If every remaining key is unknown, the
    // method returns false without showing anything.
    while (anItemToShow == null) {
      if (_reservedNotifications.Empty()) { return false; }
      var key = _reservedNotifications.PopFront();
      anItemToShow = AchievementDB.FindItem(key);
    }

    _isPlayingQueue = true;
    var notification = AchievementNotification.AddInstant(root.GetComponent<UIRect>(), anItemToShow);

     notification.OnComplete += () => {
       // The flag stays true only if the next entry actually started; otherwise the queue becomes
       // idle.
       _isPlayingQueue = DequeueAndPlay();
     };
     notification.OnDestroyBeforeComplete += () => {
       // Resets the flag so an early destruction does not block the queue forever.
       _isPlayingQueue = false;
     };
     return true;
  }

  static void OnCompleteItem(AchievementItem item) {
    if (_ignore) { return; }
    EnqueueAndPlay(item.Key);
  }
}

}
