/*
 * Parses one row of the deck item CSV into a key, type, sprite name, display order and
 * appearance-condition text.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Solitaire {
public class DeckItemData {

  public enum Col {
    DeckId, Type, Id, SpriteName, DisplayOrder, AppearConditionTxt,
  }

  public DeckItemKey Key;
  /// <summary>
  /// Both the item id and the deck id are read from Key, so the key is the single source for them.
  /// </summary>
  public string Id => Key.ItemId;
  public DeckId DeckId => Key.DeckId;
  public DeckItemType Type;
  public string SpriteName;
  public int DisplayOrder;

  public string AppearConditionTxt;

  public DeckItemData(CSVRow row) {
    string id = row.Get(Col.Id);
    // DeckId.None is the fallback handed to GetEnum for this column.
    DeckId deckId = row.GetEnum(Col.DeckId, DeckId.None);
    Key = new DeckItemKey(deckId, id);
    row.AssignEnum(Col.Type, out Type);
    SpriteName = row.Get(Col.SpriteName);
    DisplayOrder = row.GetInt(Col.DisplayOrder);
    AppearConditionTxt = row[Col.AppearConditionTxt];
  }

  public override string ToString() {
    return $"{Key} ({Type})";
  }
}

}
