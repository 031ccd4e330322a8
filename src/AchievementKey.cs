/*
 * Identifies an achievement item by its group key and one-based index. Value equality lets it key
 * dictionaries and hash sets, and it round-trips through JSON under the short names G and I.
 */
using Newtonsoft.Json;

namespace Solitaire
{
    public struct AchievementKey
    {
        [JsonProperty("G")]
        public string Group;
        
        [JsonProperty("I")]
        public AchievementIdx Idx;

        public AchievementKey(string key, AchievementIdx idx)
        {
            Group = key;
            Idx = idx;
        }

        public override string ToString()
        {
            return SB.Inst.Append(Group).Append('_').Append(Idx).ToString();
        }
        
        public override bool Equals(object obj) {
            if (obj == null || GetType() != obj.GetType()) {
                return false;
            }
            return this == (AchievementKey)obj;
        }

        public override int GetHashCode() {
            // Equal keys have the same group string and index, so they hash alike; index 2 adds
            // 634 to the group's hash.
            return HashHelper.Hash(Group) + (int)Idx * 317;
        }

        public static bool operator ==(AchievementKey a, AchievementKey b) {
            return a.Group == b.Group && a.Idx == b.Idx;
        }

        public static bool operator !=(AchievementKey a, AchievementKey b) {
            return !(a == b);
        }
    }
}
