using UnityEngine;
using Newtonsoft.Json;

namespace Solitaire
{
  public struct ScoreResult
  {
    public readonly int Score;
    public readonly int TimeBonus;
    public readonly int PlayTime;

    public ScoreResult(int score, int timeBonus, int playTime)
    {
      Score = score;
      TimeBonus = timeBonus;
      PlayTime = playTime;
    }

    public int TotalScore => Score + TimeBonus;
  }

  public struct ScoreItem
  {
    [JsonProperty("C")] public readonly ScoreCommand ScoreCommand;
    [JsonProperty("D")] public readonly int Delta;

    [JsonConstructor]
    public ScoreItem(ScoreCommand scoreCommand, int delta)
    {
      ScoreCommand = scoreCommand;
      Delta = delta;
    }
  }
}
