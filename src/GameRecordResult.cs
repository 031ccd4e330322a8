namespace Solitaire {

/// <summary>
/// 게임 레코드 반영 결과
/// </summary>
// ScoreResult처럼 ResultCalculator에서 처리하고 결과 필드만으로도 기능이 완성될만한 일이 아닌 것 같아 ResultCalculator는 만들지 않고 RecordCalculator에서만 처리함.
// 왜냐하면 RecordCalculator는 내부에서 다시 GameRecord 기록이 필요한데 여기다가 할일을 몰아넣으면 너무 기능이 커짐.
// 적어도 RecordCalculator는 실제 반영 없이도 기록이 어떻게 반영될까 계산만 해본다든지 하는 기능은 없으므로 와꾸를 오히려 만들지 않는 것.
public struct GameRecordResult {

	public bool IsBestScore;
	public bool IsBestTime;
	public bool IsLeastMove;

	public int Score;
	public int Time;
	public int Move;

	/// <summary>
	/// True when any one of the three records was beaten.
	/// </summary>
	public bool AnyBest () {
		return IsBestScore || IsBestTime || IsLeastMove;
	}

	public override string ToString () {
		return SB.Inst.Append("score ").Append(Score)
			.Append(",time ").Append(Time)
			.Append(",move ").Append(Move)
			.Append(",best_score ").Append(ToString(IsBestScore))
			.Append(",best_time ").Append(ToString(IsBestTime))
			.Append(",least_move ").Append(ToString(IsLeastMove))
			.ToString();
	}

	/// <summary>
	/// Flags print as '1' or '0', e.g. "score 1200,time 95,move 80,best_score 1,best_time
	/// 0,least_move 0".
	/// </summary>
	static char ToString (bool value) {
		return value ? '1' : '0';
	}
}

}
