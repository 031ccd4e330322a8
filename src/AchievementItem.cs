/*
 * Enumerations for achievements: the kinds of requirement, the game events at which a check can
 * run, where progress is read from, a comparison selector, and the state from in progress through
 * rewarded.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Solitaire
{
    public enum AchievementRequirementType : int
    {
        Number,
        Time
    }

    public enum AchievementCheckWhen : int
    {
        /// <summary>
        /// None is 0, which makes it the default value of the enum.
        /// </summary>
        None,
        SceneStart,
        Update5Minute,
        Update30Minute,
        StatDBChange,
        StatDBReset,
        InGameStart,
        InGameProcessResult,
        InGameWin,
        UserOwnDeckChange,
        UserMoneyChange,
        StoreBuyGasha,
        StoreBuyWithCash,
        Share,
        SendMyCode,
        GalleryBuyPuzzle
    }

    public enum AchievementSourceType : int { OneTimeEvent, StatDB }

    public enum AchievementState : int { OnProgress, Completed, Rewarded }

    public enum AchievementCompare : int { GE, EQ, LE, GT, LT }
}
