/*
 * Turns an achievement group's source and an item's target into values for checking and display.
 * The current progress number comes from the stat source the group names. Goal text comes from a
 * custom description, or else from the group's format string with the formatted target filled in.
 */
using UnityEngine;

namespace Solitaire
{
    public static class AchievementEval
    {
        /// <summary>
        /// Returns whether a current value exists. A one-time event or an unknown source type
        /// returns true with value 0, while a stat source passes on the stat store's result.
        /// </summary>
        public static bool GetRequirementCur(AchievementGroup group, out int value)
        {
            value = 0;
            
            switch (group.Source.Type) {
                case AchievementSourceType.OneTimeEvent:
                    return true;
                
                case AchievementSourceType.StatDB:
                    return GetRequirementCurWithStatDB(group.Source as AchievementSourceStatDB, out value);
            }

            Debug.LogError("unknown source type: " + group.Source.Type);
            return true;
        }

        private static bool GetRequirementCurWithStatDB(AchievementSourceStatDB sourceStatDB, out int value)
        {
            var db = StatDB.Get(sourceStatDB.DBType);
            return db.Get(sourceStatDB.StatId, out value);
        }

        public static string FormatRequirement(AchievementRequirementType requirementType, int requirementCur, bool preferShort)
        {
            // Number prints the plain integer; every other requirement type is shown as a time.
            switch (requirementType) {
                case AchievementRequirementType.Number:
                    return requirementCur.ToString();
                
                default: {
                    if (preferShort) {
                        return StringHelper.DisplayTime(requirementCur, roundUp: false);
                    }
                    return StringHelper.DisplayTimeWithUnit(requirementCur);
                }
            }
        }

        public static string ResolveGoalString(AchievementItem item, bool preferShort)
        {
            string goalString = AchievementText.CustomGoalDesc(item);
            if (!string.IsNullOrEmpty(goalString)) {
                return goalString;
            }

            AchievementGroup group = item.Group;
            
            // A missing target is formatted as 0, and the result replaces the {{RequirementTotal}}
            // placeholder in the group's format text.
            string formatted = FormatRequirement(group.RequirementType, item.RequirementTotal ?? 0, preferShort);
            string rawGoalString = AchievementText.GoalFormat(group.Key);
            return rawGoalString.Replace("{{RequirementTotal}}", formatted);
        }
        
    }
}
