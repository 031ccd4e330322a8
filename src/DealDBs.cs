/*
 * Holds the process-wide deal tables and routes deal keys to them. The static constructor runs
 * Load, which fills two binary seed tables, two CSV tables of initial deals and the single
 * tutorial deal from the custom CSV; Load can be called again to rebuild them. Find(DealKey)
 * checks the tutorial group first, because the tutorial deal belongs to none of the tables that
 * Each yields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// 配られるカードのDataDBを一箇所に集める
    ///   あるゲームのid -> 配られるカードセットを返す
    /// </summary>
    public static class DealDBs
    {
        /// <summary>
        /// Static field initializers run before the static constructor body, so these groups
        /// already exist when Load uses them.
        /// </summary>
        private static readonly DealGroup    _groupOneCard    = DealHelper.MakeGroup("OneCard");
        private static readonly DealGroup    _groupThreeCard  = DealHelper.MakeGroup("ThreeCard");
        private static readonly DealGroup    _groupTutorial   = DealHelper.MakeGroup("Tutorial");

        public static DealBinaryDB OneCard;
        public static DealBinaryDB ThreeCard;
        public static Deal         Tutorial;

        public static DealCSVDB OneCardInitial;
        public static DealCSVDB ThreeCardInitial;

        // 初回ロード
        static DealDBs()
        {
            Load();
        }

        // ロード済みなので初期化不要
        public static void Setup() {}

        public static void Load()
        {
            Debug.Log("❐ DealDB load");

            OneCard       = new DealBinaryDB(_groupOneCard, R.Deal.LoadOneCard());
            ThreeCard     = new DealBinaryDB(_groupThreeCard, R.Deal.LoadThreeCard());
            var custom    = R.Deal.LoadCustom();

            // Find(default) looks up seed 0, so the tutorial row in the CSV must use seed 0 or
            // Tutorial ends up null.
            Tutorial          = new DealCSVDB(custom, "Tutorial").Find(default);
            OneCardInitial    = new DealCSVDB(custom, "InitialOneCard");
            ThreeCardInitial  = new DealCSVDB(custom, "InitialThreeCard");
        }

        private static DealBinaryDB Get(DrawRule rule)
        {
            switch (rule) {
                case DrawRule.One:
                    return OneCard;
                case DrawRule.Three:
                    return ThreeCard;
                // An unknown rule is logged and falls back to the one-card table.
                default:
                    Debug.LogError($"no db for rule: {rule}");
                    return OneCard;
            }
        }

        private static DealCSVDB GetInitial(DrawRule rule)
        {
            switch (rule) {
                case DrawRule.One:
                    return OneCardInitial;
                case DrawRule.Three:
                    return ThreeCardInitial;
                default:
                    Debug.LogError($"no db for rule: {rule}");
                    return OneCardInitial;
            }
        }
        
        public static DealDB Find(DealGroup group)
        {
            // Returns null when no table from Each has this group.
            return Each().FindOrDefault(x => x.Group == group, null);
        }

        public static Deal Find(DealKey key)
        {
            if (key.Group == _groupTutorial) {
                return Tutorial;
            }
            var db = Find(key.Group);
            if (db == null) return null;
            // Binary tables generate a deal for any seed, while CSV tables return null for a seed
            // they lack.
            return db.Find(key.Seed);
        }

        public static IEnumerable<DealDB> Each()
        {
            yield return OneCard;
            yield return ThreeCard;

            yield return OneCardInitial;
            yield return ThreeCardInitial;
        }
    }
}
