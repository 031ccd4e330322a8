/*
 * Tracks the score and move count. Each scoring event goes through AddScore, which keeps the score
 * at zero or above and records the change actually applied, so Undo can subtract exactly that
 * change in last-in-first-out order. Time penalties and undo changes bypass the history. Result
 * computes a time bonus and sets _isDone, after which scoring and move counting stop. Save and
 * Load copy the whole state.
 */
using System;
using System.Collections.Generic;
using System.Text;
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
    /// <summary>
    /// The JSON names C and D are the keys used when the history is serialized, so changing them
    /// changes the saved format.
    /// </summary>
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

namespace Solitaire {
public class ScoreCalculator {
  int _score;
  int _timeBonus;
  DrawRule _drawRule;
  bool _showTimeAndMove;
  int _lastPenaltySeconds;
  List<ScoreItem> _scoreHistory = new List<ScoreItem>(128);
  int _recycleCount;
  bool _isDone;

  public int TotalScore { get { return _score + _timeBonus; } }
  public int MoveCount { get; private set; }

  public void AddMove() {
    if(_isDone) { return; }
    ++MoveCount;
  }

  public ScoreCalculator(DrawRule drawRule) {
    _drawRule = drawRule;
    _showTimeAndMove = UserSettings.ShowTimeAndMove;
  }

  public void Move(CardMove move) {
    // Moves score +5 from waste to tableau, +10 from waste or tableau to foundation, and -15 from
    // foundation to tableau. Every other move still records a zero entry, so each move has one
    // history item for Undo to pop.
    if(move.From is WasteCardLoc && move.To is TableauCardLoc) {
      AddScore(ScoreCommand.Move, 5);
    } else if (move.From is WasteCardLoc && move.To is FoundCardLoc) {
      AddScore(ScoreCommand.Move, 10);
    } else if (move.From is TableauCardLoc && move.To is FoundCardLoc) {
      AddScore(ScoreCommand.Move, 10);
    } else if (move.From is FoundCardLoc && move.To is TableauCardLoc) {
      AddScore(ScoreCommand.Move, -15);
    } else {
      _scoreHistory.Add(new ScoreItem(ScoreCommand.Move, 0));
    }
  }

  public void FaceUp() {
    AddScore(ScoreCommand.FaceUp, 5);
  }
  public void Recycle() {
    ++_recycleCount;
    // Under the Three rule the first two recycles cost nothing and later ones cost 20; otherwise
    // each recycle costs 100. A zero-cost recycle still records an entry so undo stays paired.
    if (_drawRule == DrawRule.Three) {
      if (_recycleCount > 2) {
        AddScore(ScoreCommand.Recycle, -20);
      } else {
        AddScore(ScoreCommand.Recycle, 0);
      }
    } else {
      AddScore(ScoreCommand.Recycle, -100);
    }
  }

  void AddScore(ScoreCommand cmd, int score) {
    if(_isDone) { return; }

    int prevScore = _score;
    // Example: a score of 10 with a change of -15 becomes 0, so realDelta is -10 and undoing it
    // adds 10 back.
    _score = Math.Max(0, _score + score); // THERE IS NO MINUS SCORE
    int realDelta = _score - prevScore;

    _scoreHistory.Add(new ScoreItem(cmd, realDelta));
  }
  void AddScoreWithoutHistory(int score) {
    if (_isDone) { return; }

    _score = Math.Max(0, _score + score); // THERE IS NO MINUS SCORE
  }

  public void Undo(ScoreCommand cmd) {
    if(_isDone) { return; }

    // The item is popped before the check, so on a mismatch it is dropped and the score stays
    // unchanged.
    ScoreItem scoreItem = _scoreHistory.Pop();
    if(cmd != scoreItem.ScoreCommand) {
      Debug.LogError("Invalid Score Undo. cmd : " + cmd + ", scoreCmd : " + scoreItem.ScoreCommand);
      return;
    }

    if (cmd == ScoreCommand.Recycle) { --_recycleCount; }
    AddScoreWithoutHistory(-scoreItem.Delta);
  }
  //
  // Time penalty while the timer is shown
  //
  public void Update(int currSeconds) {
    if(!_showTimeAndMove) { return; }

    // Charges 2 points at each 10-second mark, and _lastPenaltySeconds stops repeat charges within
    // the same second. Calls at 20, 20, 21 and 30 charge at 20 and at 30.
    if(currSeconds % 10 == 0 && currSeconds != _lastPenaltySeconds) {
      _lastPenaltySeconds = currSeconds;
      AddScoreWithoutHistory(-2);
    }
  }

  public ScoreResult Result(int endSeconds) {
    if (_showTimeAndMove) {
      // Example: 100 seconds gives 700000 / 100.01, truncated to 6999. Adding 0.01 keeps 0 seconds
      // from dividing by zero.
      _timeBonus = (int)(700000f / (endSeconds + 0.01f));
    }
    // From here on AddMove, AddScore, AddScoreWithoutHistory and Undo return immediately.
    _isDone = true;
    return new ScoreResult(_score, _timeBonus, endSeconds);
  }

  public ScoreSavedData Save() {
    ScoreSavedData sd = new ScoreSavedData();
    sd.MoveCount = MoveCount;
    sd.IsDone = _isDone;
    sd.LastPenaltySeconds = _lastPenaltySeconds;
    sd.Score = _score;
    sd.TimeBonus = _timeBonus;
    sd.ShowTimeAndMove = _showTimeAndMove;
    sd.RecycleCount = _recycleCount;
    sd.ScoreHistory = _scoreHistory.ToArray();
    return sd;
  }

  public void Load(ScoreSavedData saveData) {
    MoveCount = saveData.MoveCount;
    _isDone = saveData.IsDone;
    _lastPenaltySeconds = saveData.LastPenaltySeconds;
    _score = saveData.Score;
    _timeBonus = saveData.TimeBonus;
    _showTimeAndMove = saveData.ShowTimeAndMove;
    _recycleCount = saveData.RecycleCount;
    // The saved array is copied into a new list, so later score changes append to that list.
    _scoreHistory = new List<ScoreItem>(saveData.ScoreHistory);
  }

  //
  // For Debug
  //
  public override string ToString() {
    StringBuilder output = new StringBuilder();
    foreach (ScoreItem scoreItem in _scoreHistory) {
      output.Append(scoreItem.ScoreCommand + " ");
    }
    return string.Empty + output;
  }
}
}
