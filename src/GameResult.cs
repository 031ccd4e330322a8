/*
 * Bundles the money, score, record and ceremony outcomes of one game.
 */
namespace Solitaire {
public class GameResult {

	public GameMoneyResult Money;
	public ScoreResult Score;
	public GameRecordResult Record;
	public CeremonyKey CeremonyToShow;

	public bool CompletedAchievements;
}

}
