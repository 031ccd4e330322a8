/*
 * Maps a challenge tab to its localized title; an unhandled value logs an error and returns a
 * fixed placeholder.
 */
using UnityEngine;

namespace Solitaire
{
    public static class ChallengePanelHelper
    {
        public static string ToTitle(this ChallengeTabType thiz)
        {
            switch (thiz)
            {
                case ChallengeTabType.Achievement:
                    return GameText.Get("challenge_achievements");
                case ChallengeTabType.Statistics:
                    return GameText.Get("challenge_stats");
                default:
                    Debug.LogError("unhandled tab type:" + thiz);
                    // Keeps the title text non-null for unexpected tab values.
                    return "undefined";
            }
        }
    }
}
