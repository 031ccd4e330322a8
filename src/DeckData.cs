/*
 * Groups one deck's items by type into arrays at construction, discarding items of any other type.
 * Two views are built lazily and cached: a dictionary by item id over all five groups, and a list
 * sorted by DisplayOrder. Lookups and counts go through the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Solitaire {

public class DeckData {

  public enum Col { Id }

  public readonly DeckId Id;
  public readonly DeckItemData[] EffectItems, CardItems, ObjItems, AnimItems, StoryItems;
  Dictionary<string, DeckItemData> _allItems;
  List<DeckItemData> _allItemsInOrder;

  public DeckData(DeckId deckId, IEnumerable<DeckItemData> items) {
    Id = deckId;
    // Each Group call enumerates the items twice, so the sequence is read ten times in total.
    EffectItems = Group(items, DeckItemType.Effect);
    CardItems = Group(items, DeckItemType.CardCeremony);
    ObjItems = Group(items, DeckItemType.ObjectCeremony);
    AnimItems = Group(items, DeckItemType.AniCeremony);
    StoryItems = Group(items, DeckItemType.Story);
  }

  #region Group Items

  /// <summary>
  /// The first pass counts matches and the second fills an array of exactly that size, preserving
  /// input order.
  /// </summary>
  static DeckItemData[] Group(IEnumerable<DeckItemData> items, DeckItemType type) {
    int count = 0;
    foreach (DeckItemData item in items) {
      if (item.Type == type) { count++; }
    }

    int indexInArray = 0;
    DeckItemData[] grouped = new DeckItemData[count];
    foreach (DeckItemData item in items) {
      if (item.Type == type) {
        grouped[indexInArray] = item;
        indexInArray++;
      }
    }

    return grouped;
  }

  #endregion

  public Dictionary<string, DeckItemData> AllItems {
    get {
      if (_allItems != null) { return _allItems; }

      // get count
      int count = (
        EffectItems.Length + CardItems.Length + ObjItems.Length + AnimItems.Length + StoryItems.Length
      );

      // Sized for the sum of all groups. An id that appears in more than one group is overwritten
      // by the later group, so Count can be smaller than that sum.
      _allItems = new Dictionary<string, DeckItemData>(count);
      AddToAllItems(EffectItems);
      AddToAllItems(CardItems);
      AddToAllItems(ObjItems);
      AddToAllItems(AnimItems);
      AddToAllItems(StoryItems);
      return _allItems;
    }
  }

  public List<DeckItemData> AllItemsInOrder {
    get {
      if (_allItemsInOrder != null) { return _allItemsInOrder; }

      // 本来はソートせずに設定の順番どおりに並んでいるのが望ましい
      _allItemsInOrder = EachCollectableItem().ToList();
      // Ascending DisplayOrder; for example, orders 3 and 7 give -4, so 3 comes first. List.Sort
      // is not stable, so items with equal orders may appear in any order.
      _allItemsInOrder.Sort((DeckItemData a, DeckItemData b) => a.DisplayOrder - b.DisplayOrder);
      return _allItemsInOrder;
    }
  }

  void AddToAllItems(DeckItemData[] items) {
    for (int i = 0; i != items.Length; i++) {
      DeckItemData item = items[i];
      _allItems[item.Id] = item;
    }
  }

  public bool ContainsItem(string itemId) {
    // Null or empty ids are logged and treated as absent.
    if (string.IsNullOrEmpty(itemId)) { Debug.LogError("item id is null or empty"); return false; }
    return AllItems.ContainsKey(itemId);
  }

  [CanBeNull]
  public DeckItemData FindItem(string itemId) {
    if (string.IsNullOrEmpty(itemId)) { Debug.LogError("item id is null or empty"); return null; }
    return AllItems.GetOrDefault(itemId);
  }

  /// <summary>
  /// Counts distinct item ids across all five groups.
  /// </summary>
  public int CollectableItemCount => AllItems.Count;

  public IEnumerable<DeckItemData> EachCollectableItem() => AllItems.Values;

  public IEnumerable<DeckItemData> EachCollectableItemInOrder() => AllItemsInOrder;

  public override string ToString() => Id.ToString();

  /// <summary>
  /// Lets a DeckData be passed wherever a DeckId is expected.
  /// </summary>
  public static implicit operator DeckId(DeckData thiz) => thiz.Id;
}

}
