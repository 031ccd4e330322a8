namespace Solitaire {

public static class CeremonyDiscovery {
  static CeremonyKey _recentlyNew;
  
  static string MakeKey(CeremonyKey ceremonyKey) {
    return MakeKey(ceremonyKey.DeckId, ceremonyKey.ItemId);
  }
  static string MakeKey(DeckId deckId, string itemId) {
    // This builds one pref key per deck and item pair. The key is present while the ceremony is
    // still undiscovered.
    return SB.Inst.Append("CeremonyNotDiscovered_").Append(DeckIdHelper.Serialize(deckId))
      .Append('_').Append(itemId).ToString();
  }

  public static bool IsRecentlyNew(CeremonyKey ceremonyKey) {
    // After SetNotNew deletes the pref, the last cleared key still reads as new until
    // ClearRecentlyNew runs.
    if (_recentlyNew == ceremonyKey) { return true; } // cache
    string key = MakeKey(ceremonyKey);
    bool exists = PrefHelper.GetBool(key, false);
    if (exists) { return true; }
    return false;
  }

  public static void CheckAndSetNew(DeckItemData deckItemData) {
    // Only the three ceremony item types get marked.
    if (!deckItemData.Type.IsCeremony()) { return; }
    string key = MakeKey(deckItemData.DeckId, deckItemData.Id);
    PrefHelper.SetBool(key, true);
  }

  public static void SetNotNew(CeremonyKey ceremonyKey) {
    string key = MakeKey(ceremonyKey);
    if (UnityEngine.PlayerPrefs.HasKey(key)) {
      _recentlyNew = ceremonyKey; // cache
      UnityEngine.PlayerPrefs.DeleteKey(key);
    }
  }

  public static void Clear() {
    ClearRecentlyNew();
  }

  /// <summary>
  /// Call before onceAgainGame().
  /// </summary>
  public static void ClearRecentlyNew() {
    _recentlyNew = CeremonyKey.Invalid;
  }
}

// - called by share-cmpt
public static class CeremonyShare {
  public static bool HasRewarded;

  #region Send

  // lang-dedicated url
  static bool UseLangUrl(CeremonyKey ceremonyKey) {
    return CeremonyShareHelper.IsFlowerWithText(ceremonyKey);
  }

  public static string MakeShareUrl(CeremonyKey ceremonyKey, DeckId playingDeck, int messageIdx) {
    // for uniqueness
    System.Text.StringBuilder sb = SB.Inst;
    // Identical inputs always hash to the same URL. The playing deck is added only for card
    // ceremonies, the language only for flower animations, and the index unless it is -1.
    sb.Append(DeckIdHelper.Serialize(ceremonyKey.DeckId))
    .Append(ceremonyKey.ItemId);
    if (ceremonyKey.IsCard) { sb.Append(DeckIdHelper.Serialize(playingDeck)); }
    if (UseLangUrl(ceremonyKey)) { sb.Append(LanguageHelper.GetISOCode(MyLang.Get())); }
    if (messageIdx != -1) { sb.Append(messageIdx); }

    string hashed = Djb2.HashUintStr(sb.ToString());
    // This reuses the shared builder, so it must be emptied before the URL is written.
    sb.Length = 0;
    sb.Append("http://share-site.example/share/")
      .Append(hashed);
    return sb.ToString();
  }

  static string MakeTitle() {
    return GameText.Get("share_title");
  }

  static string MakeText(CeremonyKey ceremonyKey, GameRecordResult result) {
    // The order sets priority: best time, best score, newly discovered, least moves, flower, item
    // name, then the plain title.
    if (result.IsBestTime) {
      string time = result.Time.DisplayTime(); // hack
      return GameText.Get("share_msg_best_time").Replace("{{Record}}", time);
    } else if (result.IsBestScore) {
      return GameText.Get("share_msg_best_score").Replace("{{Record}}", result.Score.ToString());
    } else if (CeremonyDiscovery.IsRecentlyNew(ceremonyKey)) {
      return GameText.Get("share_msg_new_ceremony");
    } else if (result.IsLeastMove) {
      return GameText.Get("share_msg_least_move").Replace("{{Record}}", result.Move.ToString());
    } else if (CeremonyShareHelper.IsFlowerWithText(ceremonyKey)) { // special feature
      return GameText.Get("share_msg_flower");
    } else {
      DeckItemData d = DeckDB.Find(ceremonyKey.DeckItemKey);
      if (d != null) { // default
        string itemName = DeckText.ItemName(ceremonyKey.ItemId);
        return GameText.Get("share_msg_default").Replace("{{ItemName}}", itemName);
      } else { // fallback
        return MakeTitle();
      }
    }
  }

  /// <summary>
  /// onCompleteはSNSではない。SNSのポストに成功したときはtrue。
  /// </summary>
  /// <returns>
  /// wasSharedToSNS::bool
  /// </returns>
  public static bool Share(SharePlatform platform, CeremonyKey ceremonyKey, DeckId playingDeck
      , int messageIdx, GameRecordResult result, System.Action<bool> onComplete
  ) {
    if (!NetworkHelper.CheckReachable()) { return false; } // コールバックが呼ばれることもあるし、ただfalseを返しただけでは判断がつかないのでここでもチェックしておく

    string shareUrl = MakeShareUrl(ceremonyKey, playingDeck, messageIdx);
    string title = MakeTitle();
    string text = MakeText(ceremonyKey, result);

    // The reward and stats run only when the platform reports a submission.
    System.Action<bool> completeHandler = (wasSubmitted) => {
      bool doRewardShare = false;
      if (wasSubmitted) {
        doRewardShare = OnShare();
      }
      onComplete.CheckAndCall(doRewardShare);
    };

    switch (platform) {
      case SharePlatform.FB: {
        return ShareOnFB(shareUrl, title, text, completeHandler);
      }
      case SharePlatform.Twitter: {
        return ShareOnTwitter(shareUrl, text, completeHandler);
      }
      case SharePlatform.Others: { // screenshot
        // even if previously submitted or not, do share
        return ShareOnOthers(shareUrl, title, text, completeHandler);
      }
      default: {
        return false;
      }
    }
  }

  static bool ShareOnFB(string shareUrl, string title, string description, System.Action<bool> onComplete) {
    Facebook.Unity.FB.ShareLink(
      new System.Uri(shareUrl)
      // If I set image for the link, the image will override what I set like the below
      // twitter allows to set two image - ogp and twitter card, but I can't set both for fb as of 2017/08/18
      // 1. set link with an ogp image
      // 2. crawler reads og:image in the page specified by the url ▶ it will be an "allow fb to use 〜 and 〜" auth dialog
      // 3. "オン" : it posts with og:image (2)
      // 4. it still posts with og:image (2) even though the image was set in ShareLink()
      , title, description
      , null
      , result => {
        // A share counts only when it was not cancelled and has no error.
        bool success = !result.Cancelled && string.IsNullOrEmpty(result.Error);
        onComplete.CheckAndCall(success);
      });
    // True means the share was requested. The outcome arrives later through the callback.
    return true;
  }

  static bool ShareOnTwitter(string shareUrl, string text, System.Action<bool> onComplete) {
    // can't share both title and text on twitter

    bool opened = TwitterNativeShare.Share(text, shareUrl, null);
    if (opened) {
      // Opening the native sheet is reported as submitted, so the reward path runs without
      // confirmation.
      onComplete.CheckAndCall(true); // can't confirm result
      return true;
    } else { // native share was unavailable
      return TwitterWebShare.Open(shareUrl, text, onComplete);
    }
  }
  
  static bool ShareOnOthers(string shareUrl, string subject, string text, System.Action<bool> onComplete) {
    string textWithUrl = text + "\n" + shareUrl;
    NativeShare.ShareScreenShotWithText(subject, textWithUrl, "share.png", subject);
    // Screenshot shares always report false, so they never grant the reward or count toward stats.
    onComplete.CheckAndCall(false); // can't confirm result
    return true;
  }

  static bool OnShare() {
    bool doRewardShare = false;

    // control to be given only once
    if (!HasRewarded) {
      // The wallet reward is granted only while HasRewarded is false. Every confirmed share still
      // increments the stat.
      Wallet.GiveForShare(); HasRewarded = true;
      doRewardShare = true;
    }

    // とりあえず全体で日付無視で回数をカウントする。シェアでアチーブメントが開くのでこれ以上何もしない。
    StatDB.Total.Inc(StatId.SocialShareCeremony);
    AchievementProcessor.AfterShare();
    UserStateRemote.SetNeedUpdate();

    return doRewardShare;
  }

  #endregion
}

public static class CeremonyShareHelper {
  public static bool IsFlowerWithText(CeremonyKey ceremonyKey) {
    return ceremonyKey.DeckId == DeckId.Flower && ceremonyKey.IsAnim;
  }
}

}
