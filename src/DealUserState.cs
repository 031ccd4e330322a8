/*
 * Keeps three preference-backed values, under keys prefixed with "DealUserState_", that record
 * whether the tutorial was handed out and how far each initial-deal list has been consumed.
 */
namespace Solitaire
{
    public static class DealUserState
    {
        public static PrefCacheBool HasChooseOnce;
        public static PrefCacheInt  NextOneCardInitial;
        public static PrefCacheInt  NextThreeCardInitial;

        static DealUserState()
        {
            HasChooseOnce = new PrefCacheBool(MakeKey("HasChooseOnce"), false);
            NextOneCardInitial = new PrefCacheInt(MakeKey("NextOneCardInitial"), 0);
            NextThreeCardInitial = new PrefCacheInt(MakeKey("NextThreeCardInitial"), 0);

            Load();
        }

        public static void Load()
        {
            // While HasChooseOnce reads false, both counters are deleted, so a fresh or cleared
            // player starts the initial lists again.
            if (!HasChooseOnce) { // 一回も遊んでないとき
                NextOneCardInitial.Delete();
                NextThreeCardInitial.Delete();
            }
        }

        public static void Clear()
        {
            HasChooseOnce.Delete();
            Load();
        }

        private static string MakeKey(string key)
        {
            return "DealUserState_" + key;
        }
    }
}
