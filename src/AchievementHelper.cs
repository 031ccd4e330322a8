/*
 * Gives achievement states a sort rank and counts items that are completed but not yet rewarded.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Solitaire
{
    public static class AchievementHelper
    {
        /// <summary>
        /// Completed ranks highest, then in-progress, then rewarded; an unhandled state logs and
        /// returns -1.
        /// </summary>
        public static int GetDisplayPriority(this AchievementState thiz)
        {
            switch (thiz) {
                case AchievementState.Completed: return 3;
                case AchievementState.OnProgress: return 2;
                case AchievementState.Rewarded: return 1;
            }

            Debug.LogError("unhandled state: " + thiz);
            
            return -1;
        }

        public static int CalCompleteCount()
        {
            int completeCount = 0;
            foreach (var group in AchievementDB.EachGroup()) {
                AchievementItem onProgress = AchievementUserState.FindOnProgressForGroup(group.Key);
                if (onProgress != null) {
                    // Items before the in-progress one are done, so in-progress Idx 3 counts 2. A
                    // group with nothing in progress counts all its items, and rewarded ones are
                    // subtracted after the loop.
                    completeCount += ((int)onProgress.Key.Idx) - 1;
                }
                else {
                    completeCount += group.Items.Length;
                }
            }

            completeCount -= AchievementUserState.RewardCount;
            return completeCount;
        }
    }
}
