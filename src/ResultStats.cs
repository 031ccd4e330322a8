/*
 * Passes a game record's score, time and move count to three result rows. Only the time row uses
 * time formatting, and each row gets its own best flag.
 */
using UnityEngine;

namespace Solitaire {
    public class ResultStats : MonoBehaviour {
        public ResultStat Score;
        public ResultStat Time;
        public ResultStat Moves;

        public void Show(GameRecordResult result) {
            Score.Show(result.Score, false, result.IsBestScore);
            Time.Show(result.Time, true, result.IsBestTime);
            Moves.Show(result.Move, false, result.IsLeastMove);
        }
    }
}
