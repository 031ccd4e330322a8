/*
 * Money before and after one game, with its earnings split by source.
 */
namespace Solitaire {

public struct GameMoneyResult {

	public Money Before;
	public Money After;
	public Money EarnBase;
	public int DailyBonusMultiplier;
	public Money EarnByDailyBonus;
	public Money EarnByThreeCardBonus;

	/// <summary>
	/// Derived only from After minus Before, not from the Earn fields.
	/// </summary>
	public Money EarnTotal { get { return (Money)((int)After - (int)Before); } }
}

}
