/*
 * A stock position with no pile-number override, so PileNo stays 0.
 */
namespace Solitaire
{
  public class StockCardLoc : CardLoc
  {
    public StockCardLoc(PileIdx pileIdx) : base(pileIdx)
    {
    }
  }
}
