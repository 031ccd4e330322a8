/*
 * Adapts achievement progress to the save system under the key Achievement, converting its SerDe
 * snapshot to and from JSON with Newtonsoft; keys are stored with the short names G and I.
 */
using Newtonsoft.Json.Linq;

namespace Solitaire
{
    public class AchievementUserStateForSave : IUserState
    {
        public string SerialKey => "Achievement";
        
        public void Load(JObject data)
        {
            AchievementUserState.SerDe serDe = data.ToObject<AchievementUserState.SerDe>();
            AchievementUserState.Load(serDe);
        }

        public void LoadDefault()
        {
            AchievementUserState.LoadDefault();
        }

        public JObject Serialize()
        {
            AchievementUserState.SerDe serDe = AchievementUserState.Serialize();
            return JObject.FromObject(serDe);
        }
    }
}
