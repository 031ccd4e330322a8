/*
 * Keeps the player's money in a private static int, so every change goes through this class.
 * Earning goes through Plus and spending through Minus, and both call Set, which marks state for
 * server upload and runs the achievement check. ForceSet, the load path, skips both. The public
 * Give and Spend methods fix the amount for each reason, taking prices and rewards from Economy.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Solitaire
{
    public static class Wallet
    {
        static int _money;

        public static Money Money { get { return (Money)_money; } }
        private static void JustSet(Money value)
        { _money = (int)value; }
        /// <summary>
        /// Plus passes false and runs the check itself once the earned amount is added to the
        /// statistics.
        /// </summary>
        private static void Set(Money value, bool checkAchievement)
        {
            JustSet(value);
            UserStateRemote.SetNeedUpdate();
            if (checkAchievement)
                CheckAchievement();
        }
        private static void CheckAchievement()
        {
            AchievementProcessor.AfterUserMoneyChange();
        }
        /// <summary>
        /// An equal value returns early. Neither the upload mark nor the achievement check runs,
        /// which fits restoring saved state.
        /// </summary>
        public static void ForceSet(Money value)
        {
            if (Money == value)
                return;
            JustSet(value);
        }
        static void Plus(Money amount)
        {
            // Zero and negative amounts are rejected, so a zero reward adds nothing and records no
            // earning.
            if ((int)amount <= 0)
            {
                Debug.LogError("amount should be bigger than 0");
                return;
            }
            Set((Money)((int)Money + (int)amount), false);
            StatDB.Total.Add(StatId.MoneyEarnTotal, (int)amount);
            CheckAchievement();
        }
        static void Minus(Money amount)
        {
            if ((int)amount <= 0)
            {
                Debug.LogError("amount should be bigger than 0");
                return;
            }
            if ((int)amount > (int)Money) { Debug.LogError("amount bigger than money!"); }
            Set((Money)((int)Money - (int)amount), true);
        }

        /// <summary>
        /// Example: earnBase 10, multiplier 3 and threeCardBonus 5 give diff 10*3+5 = 35 and
        /// earnByDailyBonus 10*2 = 20; a multiplier of 0 is replaced by 1, so the bonus share
        /// becomes 0.
        /// </summary>
        public static void GiveForWin(Money earnBase, int dailyBonusMultiplier, Money threeCardBonus,
            out Money earnByDailyBonus, out Money diff)
        {
            // dailyBonusMultiplier is independent from earnBase.

            if (dailyBonusMultiplier <= 0)
            {
                Debug.LogError("dailyBonusMultiplier is less than 0, replace with 1");
                dailyBonusMultiplier = 1;
            }

            diff = (Money)((int)earnBase * dailyBonusMultiplier + (int)threeCardBonus);
            earnByDailyBonus = (Money)((int)earnBase * (dailyBonusMultiplier - 1));

            Plus(diff);
        }

        public static void GiveForRandomBonus(Money amount)
        {
            Plus(amount);
        }

        public static void GiveForAchievementReward(Money amount)
        {
            Plus(amount);
        }

        public static void GiveForShare() { Plus(Economy.EarnByShare); }

        public static void GiveForShareGallery() { Plus(Economy.EarnByShareGallery); }

        public static void GiveForDebug(Money amount) { Plus(amount); }

        public static void SpendForGasha() { Minus(Economy.PriceOfDeckGasha); }

        public static void SpendForGalleryPuzzle() { Minus(Economy.PriceOfGalleryPuzzle); }

        /// <summary>
        /// Both checks compare against the same prices the Spend methods take off.
        /// </summary>
        public static bool CanBuyDeckGasha() { return (int)Money >= (int)Economy.PriceOfDeckGasha; }
        public static bool CanBuyGalleryPuzzle() { return (int)Money >= (int)Economy.PriceOfGalleryPuzzle; }
    }
}
