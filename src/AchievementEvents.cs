/*
 * Shared static delegates that announce a completed achievement item or a reset of achievements.
 */
using System;

namespace Solitaire
{
    public static class AchievementEvents
    {
        public static Action<AchievementItem> OnCompleteItem;
        public static Action OnReset;
    }
}
