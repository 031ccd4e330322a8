/*
 * Looks up achievement text from two text tables: goal format strings by group key, and titles and
 * optional custom goal descriptions by group key plus index.
 */
namespace Solitaire
{
    public static class AchievementText
    {
        private static readonly TextLoader _groupDB = new TextLoader("achievement_group", true);
        private static readonly TextLoader _itemDB = new TextLoader("achievement_item", true);

        public static string GoalFormat(string group)
        {
            return _groupDB.Get(group);
        }

        public static string Title(AchievementKey key)
        {
            return _itemDB.Get($"{key.Group}{key.Idx}Title");
        }

        public static string CustomGoalDesc(AchievementKey key)
        {
            // The id joins the group key, the index's enum string and a suffix. A missing entry
            // gives null, so ResolveGoalString falls back to the group's format.
            string id = $"{key.Group}{key.Idx}CustomGoalDesc";
            if (!_itemDB.TryGet(id, out string ret)) {
                return null;
            }
            return ret;
        }
    }
}
