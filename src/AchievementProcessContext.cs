/*
 * Holds the last command result and game result while achievement checks run, so custom checkers
 * can read what just happened. The processor sets each before a check and clears it after.
 */
namespace Solitaire
{
    public static class AchievementProcessContext
    {
        public static CommandResult LastProcessedResult;
        
        public static CardMove LastProcessedMove
        {
            get
            {
                MoveResult moveResult = LastProcessedResult.AsMove();
                if (moveResult == null) {
                    return null;
                }
                return moveResult.Command.Move;
            }
        }

        public static GameResult LastGameResult;

    }
}
