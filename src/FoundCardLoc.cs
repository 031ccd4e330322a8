/*
 * A foundation position. Its foundation index is the pile number used for equality, and
 * NextCardLoc gives the slot one above it in the same pile.
 */
namespace Solitaire
{
  public class FoundCardLoc : CardLoc
  {
    public FoundIdx FoundIdx { get; }

    public FoundCardLoc(FoundIdx foundIdx, PileIdx pileIdx) : base(pileIdx)
    {
      FoundIdx = foundIdx;
    }

    protected override int PileNo => (int)FoundIdx;

    public FoundCardLoc NextCardLoc() => new FoundCardLoc(FoundIdx, PileIdx + 1);

    public static explicit operator FoundIdx(FoundCardLoc loc) => loc.FoundIdx;
  }
}
