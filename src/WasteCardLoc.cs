/*
 * A waste position with no pile-number override, so PileNo stays 0.
 */
namespace Solitaire
{
  public class WasteCardLoc : CardLoc
  {
    public WasteCardLoc(PileIdx pileIdx) : base(pileIdx)
    {
    }
  }
}
