/*
 * A tableau position given by tableau index and in-pile slot; the tableau index is the pile number
 * for equality. Base gives a tableau's bottom slot, and NextCardLoc gives the slot one above it.
 */
namespace Solitaire
{
  public class TableauCardLoc : CardLoc
  {
    public TableauIdx TableauIdx { get; }

    public TableauCardLoc(TableauIdx tableauIdx, PileIdx pileIdx) : base(pileIdx)
    {
      TableauIdx = tableauIdx;
    }

    protected override int PileNo => (int)TableauIdx;

    public TableauCardLoc NextCardLoc() => new TableauCardLoc(TableauIdx, PileIdx + 1);

    public static TableauCardLoc Base(TableauIdx tableauIdx) => new TableauCardLoc(tableauIdx, PileIdx.First);

    public static explicit operator TableauIdx(TableauCardLoc loc) => loc.TableauIdx;
  }
}
