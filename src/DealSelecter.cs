/*
 * Picks the deal for a new game and advances the persisted progress in DealUserState. The first
 * draw-one game gets the tutorial; after that, each rule walks its initial CSV deals in order
 * before falling back to a random seed from its binary table.
 */
namespace Solitaire
{
    /// <summary>
    /// ゲームをはじめるときに使用
    /// 次のDealを選択
    /// </summary>
    public static class DealSelecter
    {
        private static DealKey ChooseAndApply(DrawRule rule)
        {
            if (rule.Is1()) {
                // onecardtutorial 使用 
                if (!DealUserState.HasChooseOnce) {
                    DealUserState.HasChooseOnce.Set(true);
                    return DealDBs.Tutorial.Key;
                }
                else {
                    // next is read before Inc, so with 3 initial deals successive games get
                    // indexes 0, 1 and 2; at 3 the counter stops growing and every later game is
                    // random.
                    int next = DealUserState.NextOneCardInitial;
                    if (next < DealDBs.OneCardInitial.Count) {
                        DealUserState.NextOneCardInitial.Inc();
                        return DealDBs.OneCardInitial.KeyForIdx(next);
                    }
                    else {
                        // initialが少なくなったら通常処理をする
                        return DealDBs.OneCard.RandomKey(); 
                    }
                }
            }
            else { // drawrule 3
                // Any rule that is not draw-one takes this branch, which never hands out the
                // tutorial.
                int next = DealUserState.NextThreeCardInitial;
                if (next < DealDBs.ThreeCardInitial.Count) {
                    DealUserState.NextThreeCardInitial.Inc();
                    return DealDBs.ThreeCardInitial.KeyForIdx(next);
                }
                else {
                    // initialが少なくなったら通常処理をする
                    return DealDBs.ThreeCard.RandomKey();
                }
            }
        }

        /// <summary>
        /// Gameクラスを作るときに最初に
        /// 配られるカードを取得
        /// </summary>
        public static DealKey ChooseNewDealAndApply(DrawRule rule)
        {
            return ChooseAndApply(rule);
        }
    }
}
