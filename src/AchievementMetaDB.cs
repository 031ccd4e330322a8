/*
 * Defines the parsed rows of the item and group tables, where each Col enum lists the columns its
 * parser reads. An item keeps a reference to its group and gets a custom checker bound when it is
 * parsed. A group holds its items in an array indexed by one-based order minus one, which Find and
 * CheckLast read.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Solitaire
{
    [DebuggerDisplay("Key = {Key}")]
    public class AchievementItem
    {
        public enum Col
        {
            Group,
            Order,
            RequirementTotal,
            Reward
        }

        public AchievementKey Key;
        public AchievementGroup Group;
        /// <summary>
        /// Set from TryGetInt, so it may be null. The time checkers then return false, and
        /// CheckStatDB logs an error and returns false.
        /// </summary>
        public int? RequirementTotal;
        public Money Reward;
        
        /// <summary>
        /// Set only for the groups named in AchievementProcessor.BindCustomChecker; when set, it
        /// replaces the stat comparison.
        /// </summary>
        public Func<bool> CustomChecker;

        public AchievementItem() {}
        
        public int Index => Key.Idx.ToIndex();
        
        public static implicit operator AchievementKey(AchievementItem thiz)
        {
            return thiz.Key;
        }

        public static AchievementItem FromCsv(CSVRow row)
        {
            AchievementItem ret = new AchievementItem() {
                Key = new AchievementKey(
                    row[Col.Group],
                    (AchievementIdx)row.GetInt(Col.Order)
                    ),
                RequirementTotal = row.TryGetInt(Col.RequirementTotal),
                Reward = (Money)row.GetInt(Col.Reward),
            };
            AchievementProcessor.BindCustomChecker(ret);
            return ret;
        }
    }

    [DebuggerDisplay("Key = {Key}")]
    public class AchievementGroup
    {
        public enum Col
        {
            Key,
            Source,
            CheckWhen,
            RequirementCompare,
            RequirementType,
            DisplayOrder,
        }

        public string Key;
        public AchievementSource Source;
        public AchievementCheckWhen CheckWhen;
        public AchievementCompare RequirementCompare;
        public AchievementRequirementType RequirementType;
        public int DisplayOrder;

        /// <summary>
        /// Filled by AchievementDB.Init; slots for missing orders hold null.
        /// </summary>
        public AchievementItem[] Items;
        
        public AchievementGroup() {}

        public AchievementItem this[AchievementIdx idx] => Items[idx.ToIndex()];

        public AchievementItem Find(AchievementIdx idx)
        {
            int i = idx.ToIndex();
            // An index past the end logs and gives null; a null slot is returned as is.
            if (i >= Items.Length) {
                Debug.LogError($"item not found: {idx}");
                return null;
            }
            
            return Items[i];
        }

        public bool CheckLast(AchievementIdx idx)
        {
            // True at or beyond the last slot: with three items, Idx 3 maps to 2, which is not
            // below 2.
            return idx.ToIndex() >= Items.Length - 1;
        }

        public static AchievementGroup TryFromCsv(CSVRow row)
        {
            AchievementGroup ret = new AchievementGroup() {
                Key = row[Col.Key],
                Source = AchievementSourceFactory.Parse(row[Col.Source]),
                CheckWhen = row.GetEnum(Col.CheckWhen, AchievementCheckWhen.None),
                RequirementCompare = row.GetEnum(Col.RequirementCompare, AchievementCompare.GE),
                RequirementType = row.GetEnum(Col.RequirementType, AchievementRequirementType.Number),
                DisplayOrder = row.GetInt(Col.DisplayOrder),
            };
            
            return ret;
        }
    }
}
