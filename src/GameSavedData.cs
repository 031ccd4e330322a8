/*
 * Plain data holders that GameSaveAsFile writes to and reads from JSON: a game's draw rule, deal,
 * command list, score state and play time, plus two flags.
 */
namespace Solitaire
{
    public class ScoreSavedData
    {
        public int MoveCount;
        public int Score;
        public int TimeBonus;
        public bool ShowTimeAndMove;
        public int LastPenaltySeconds;
        public int RecycleCount;
        public bool IsDone;
        public ScoreItem[] ScoreHistory;
    }

    public class TimerSavedData
    {
        public float PlayTime;

        public TimerSavedData(float playTime)
        {
            PlayTime = playTime;
        }
    }

    public class GameSavedData
    {
        public DrawRule DrawNum;
        public DealKey Deal;
        public Command[] Commands;
        public ScoreSavedData Score;
        public TimerSavedData Timer;

        public bool DidStartedPlay;
        public bool DidSeeNoAvailableHint;
    }
}
