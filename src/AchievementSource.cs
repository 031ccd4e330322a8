/*
 * Describes where an achievement group's progress comes from: a type tag alone for one-time
 * events, or a stat store and stat id for stat-based groups.
 */
namespace Solitaire
{
    public class AchievementSource
    {
        public readonly AchievementSourceType Type;

        public AchievementSource(AchievementSourceType type)
        {
            Type = type;
        }
    }
    
    public class AchievementSourceStatDB : AchievementSource
    {
        public StatDBType DBType;
        public StatId StatId;

        public AchievementSourceStatDB(StatDBType dbType, StatId statId) : base(AchievementSourceType.StatDB)
        {
            DBType = dbType;
            StatId = statId;
        }
    }
}
