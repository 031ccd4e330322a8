/*
 * Persistent "new" flags stored through PrefHelper, one boolean per id, for decks, items, gallery
 * unlocks and gallery frames. NewMarkers builds each key from a fixed prefix plus a subkey
 * supplied by the derived class, so each kind of marker has its own key space. Check reads and
 * clears a flag in one call. MyNewMarkers holds one shared instance per kind and can wipe all
 * deck, item or gallery flags by walking DeckDB.
 */
namespace Solitaire
{
  public abstract class NewMarkers<T>
  {
    readonly string _keyPrefix;

    protected abstract string GetSubKey(T id);

    protected NewMarkers(string keyPrefix) { _keyPrefix = keyPrefix; }

    /// <summary>
    /// For a deck marker, the key is "MyItemNewMarker_Deck_" followed by DeckIdHelper.Serialize of
    /// the id.
    /// </summary>
    string GetKey(T id) { return _keyPrefix + GetSubKey(id); }

    public bool IsMarked(T id) { return PrefHelper.GetBool(GetKey(id), false); }
    public void Mark(T id) { PrefHelper.SetBool(GetKey(id), true); }
    public void Delete(T id) { PrefHelper.Delete(GetKey(id)); }

    /// <summary>
    /// Consumes the marker: if it is set, Check deletes it and returns true, so a second call
    /// returns false until Mark is called again.
    /// </summary>
    public bool Check(T id)
    {
      if (!IsMarked(id)) { return false; }
      Delete(id);
      return true;
    }
  }

  /// <summary>
  /// newborn marker.
  /// </summary>
  public static class MyNewMarkers
  {
    public class DeckNewMarkers : NewMarkers<DeckId>
    {
      public DeckNewMarkers() : base("MyItemNewMarker_Deck_") { }
      protected override string GetSubKey(DeckId id) { return DeckIdHelper.Serialize(id); }
    }

    public class DeckItemNewMarkers : NewMarkers<DeckItemData>
    {
      public DeckItemNewMarkers() : base("MyItemNewMarker_Item_") { }
      protected override string GetSubKey(DeckItemData id) { return id.Id; }
    }

    public class GalleryUnlockNewMarkers : NewMarkers<DeckId>
    {
      public GalleryUnlockNewMarkers() : base("NewMarker_GalleryUnlock_") { }
      protected override string GetSubKey(DeckId id) { return DeckIdHelper.Serialize(id); }
    }

    public class GalleryFrameNewMarkers : NewMarkers<GalleryFrameKey>
    {
      public GalleryFrameNewMarkers() : base("NewMarker_GalleryFrame_") { }
      /// <summary>
      /// The frame index is appended after the serialized deck id, so frame 2 gives the prefix,
      /// then the serialized id, then "2".
      /// </summary>
      protected override string GetSubKey(GalleryFrameKey id) { return DeckIdHelper.Serialize(id.DeckId) + id.Idx; }
    }

    public static readonly DeckNewMarkers Deck = new DeckNewMarkers();
    public static readonly DeckItemNewMarkers Item = new DeckItemNewMarkers();
    public static readonly GalleryUnlockNewMarkers GalleryUnlock = new GalleryUnlockNewMarkers();
    public static readonly GalleryFrameNewMarkers GalleryFrame = new GalleryFrameNewMarkers();

    //============================================================================
    // delete
    //============================================================================
    #region Delete
    public static void ClearDeckAndItem()
    {
      // This walks every catalogue deck, not only owned ones, so markers for unowned decks are
      // cleared too.
      foreach (var dd in DeckDB.Each())
      {
        Deck.Delete((DeckId)dd);
        foreach (var itemData in dd.EachCollectableItem())
        {
          Item.Delete(itemData);
        }
      }
    }
    public static void ClearGallery()
    {
      foreach (var dd in DeckDB.Each())
      {
        GalleryUnlock.Delete((DeckId)dd);
        // Only frame indices 0 to FramePerDeck-1 are deleted, so a frame key outside that range
        // would remain.
        for (int i = 0; i != GalleryConst.FramePerDeck; ++i)
        {
          GalleryFrame.Delete(new GalleryFrameKey((DeckId)dd, i));
        }
      }
    }
    #endregion
  }
}
