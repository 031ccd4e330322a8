/*
 * Parses a group's source column by prefix into a one-time-event source or a stat source; an
 * unrecognized value is logged and gives null.
 */
using UnityEngine;

namespace Solitaire
{
    public static class AchievementSourceFactory
    {
        public static AchievementSource Parse(string raw)
        {
            if (raw.StartsWith("OneTimeEvent")) {
                return new AchievementSource(AchievementSourceType.OneTimeEvent);
            }
            
            if (raw.StartsWith("StatDB")) {
                // expects
                // - StatDB:StatId
                // - StatDB:StatDBType:StatId
                string[] split = raw.Split(':');
                StatDBType dbType = StatDBType.Total;
                // Three parts mean StatDB:type:id, and two mean StatDB:id with the Total store.
                // Any other count reads the id from the third part, so a bare StatDB throws there,
                // which Init logs before skipping the row.
                int statIdX = 2;
                if (split.Length == 2) {
                    statIdX = 1;
                    // default: dbType = Total
                }
                else if (split.Length == 3) {
                    EnumHelper.TryParse(split[1], out dbType);
                }
                StatId statId = EnumHelper.ParseOrDefault<StatId>(split[statIdX]);

                return new AchievementSourceStatDB(dbType, statId);
            }
            
            Debug.LogError("unknown type: " + raw);
            return null;
        }
    }
}
