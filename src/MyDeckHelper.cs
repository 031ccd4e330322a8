/*
 * Helpers over the player's owned decks (MyDeck) and the deck catalogue (DeckDB): counting items
 * still obtainable, granting decks and items, and checking completion. Decks and items are granted
 * through ObtainDeck or ObtainItem, which update MyDeck and then set persistent new markers for
 * the UI. ObtainItem also queues ceremonies, and when a deck becomes fully collected it marks that
 * deck's gallery unlock and first gallery frame. An owned deck with no belongings counts as
 * complete.
 */
using UnityEngine;

namespace Solitaire
{
  public static class MyDeckHelper
  {
    //============================================================================
    // deck int values sets
    //============================================================================

    // ※ Deckのセット、Itemのセットをもっていないものを除く。また不正なデータも除く
    public static int CalUncollectedGashableItemCount()
    {
      int count = 0;
      foreach (var dd in DeckDB.Each())
      {
        // Deck Space を除外
        if ((DeckId)dd == DeckId.Space)
        {
          continue;
        }

        var db = MyDeck.FindBelongings((DeckId)dd);
        if (db == null)
        {
          // An unowned deck adds its CollectableItemCount plus one, so an unowned deck with 5
          // collectable items adds 6, while an owned deck adds only its UncollectedItemCount.
          count += dd.CollectableItemCount + 1;
        }
        else
        {
          count += db.UncollectedItemCount;
        }
      }
      return count;
    }

    //============================================================================
    // obtain api
    //============================================================================
    #region DeckObtainApi
    public static DeckBelongings ObtainDeck(DeckId deckId)
    {
      var deckBelonging = MyDeck.InternalAddByObtain(deckId);
      // The achievement check runs after the deck is added, so it sees the new ownership.
      AchievementProcessor.AfterUserOwnDeckChange();

      MyNewMarkers.Deck.Mark(deckId);
      return deckBelonging;
    }
    public static void ObtainDeckIfNotHas(DeckId deckId)
    {
      // Only unowned decks go through ObtainDeck, so an owned deck gets no new marker and no
      // achievement recheck.
      if (!MyDeck.HasDeck(deckId))
      {
        ObtainDeck(deckId);
      }
    }
    #endregion

    #region DeckItemObtainApi
    // DeckにこのItemを所有している場合のみ登録できる
    // 既に登録済みの場合もfalseを返す
    public static bool ObtainItem(DeckItemData deckItemData)
    {
      var deckId = deckItemData.DeckId;
      var db = MyDeck.FindBelongings(deckId);
      // A missing deck is logged as an error but then granted, so the item is still taken rather
      // than dropped.
      if (db == null)
      {
        Debug.LogError("not owns deck: " + deckId);
        db = ObtainDeck(deckId);
      }

      // items
      var isAdded = db.InternalTake(deckItemData);
      if (isAdded)
      {
        CeremonyReserved.TryPush(deckItemData);
        CeremonyDiscovery.CheckAndSetNew(deckItemData);

        MyNewMarkers.Deck.Mark(deckId);
        MyNewMarkers.Item.Mark(deckItemData);

        // This is checked only when the take added an item, so the gallery markers are set by the
        // take that completes the deck.
        if (db.IsAllCollected())
        {
          MyNewMarkers.GalleryUnlock.Mark(deckId);

          var gfKey = GalleryFrameKey.First(deckId);
          MyNewMarkers.GalleryFrame.Mark(gfKey);
        }
      }

      // ceremony
      if (DeckDBHelper.IsCeremony(deckItemData.Type) && deckItemData.DeckId == UserEquip.Deck)
      {
        // This runs even when the item was already owned, as long as it is a ceremony type for the
        // currently equipped deck.
        CeremonyNext.SetNeedSample();
      }

      return isAdded;
    }
    #endregion

    //============================================================================
    // props
    //============================================================================
    #region Property
    public static bool IsCompleted(DeckId deckId)
    {
      // An unowned deck is never complete, even one that would have no belongings.
      if (!MyDeck.HasDeck(deckId)) { return false; }
      var belongings = MyDeck.FindBelongings(deckId);
      // NOTE: space は belongings を保有せず常にコンプリート
      return (belongings == null) || belongings.IsAllCollected();
    }
    #endregion

    //============================================================================
    // predictions
    //============================================================================
    #region Prediction
    public static bool CanShowGallery(this DeckId deckId) { return deckId != DeckId.Space && IsCompleted(deckId); }

    public static bool HasAtLeastOneCompletedDeck()
    {
      foreach (var db in MyDeck.Each())
      {
        // Returns on the first fully collected entry and returns false when MyDeck has no entries.
        if (db.IsAllCollected()) { return true; }
      }
      return false;
    }
    #endregion
  }
}
