/*
 * Base class for card positions. Subclasses stand for the stock, waste, foundation or tableau and
 * can override the pile number. Equality needs the same concrete type, pile number and in-pile
 * index, and the hash is built from the same parts.
 */
namespace Solitaire
{
  public abstract class CardLoc
  {
    public PileIdx PileIdx { get; }

    protected CardLoc(PileIdx pileIdx)
    {
      PileIdx = pileIdx;
    }

    /// <summary>
    /// Stock and waste do not override this, so their pile number is 0.
    /// </summary>
    protected virtual int PileNo => 0;

    public bool IsWaste() => this is WasteCardLoc;

    public bool IsFound() => this is FoundCardLoc;

    public bool IsTableau() => this is TableauCardLoc;

    public bool IsStock() => this is StockCardLoc;

    public FoundCardLoc AsFound() => this as FoundCardLoc;

    public TableauCardLoc AsTableau() => this as TableauCardLoc;

    public override bool Equals(object obj)
    {
      var other = obj as CardLoc;
      return other != null && other.GetType() == GetType() && other.PileNo == PileNo && other.PileIdx == PileIdx;
    }

    public override int GetHashCode() => (GetType().Name.Length * 31 + PileNo) * 64 + (int)PileIdx;
  }
}
