using JetBrains.Annotations;
using UnityEngine;
using System;

namespace Solitaire {
[NoLogPrefix]
public static class AttendanceCounter {

  #region Data Stored

  static int _attendanceCount {
    get { return StatDB.Total.GetOrDefault(StatId.ConsecutiveAttendance, 0); }
    set { StatDB.Total.Set(StatId.ConsecutiveAttendance, value); }
  }

  static readonly PrefDateTime _lastGameStartDate = new PrefDateTime("Attendance_LastGameStartDate");

  public static PrefDateTime ForceGetLastGameStartDate() {
    return _lastGameStartDate;
  }

  #endregion

  /// <summary>
  /// 最初のゲーム開始時を記録し、
  /// 日付が変わったゲーム開始時に条件に応じて即座にカウントする。
  /// </summary>
  public static void GameStartAndMeasure() {
    // Only the calendar day matters, so several starts on the same day count once.
    DateTime jst = TimeHelper.NowJustDate();
    DateTime? lastGameStart = _lastGameStartDate.TryGet();

    // set the first game start date
    if (!lastGameStart.HasValue) {
      _lastGameStartDate.Set(jst);
      SetAsFirst();
      return; // end
    }
    
    // for in-the-first-day games
    if (lastGameStart != null && jst == lastGameStart) { return; }

    // the first game of day
    _lastGameStartDate.Set(jst);

    // A gap of exactly one day extends the streak. Any longer gap resets it to 1.
    bool isConsecutive = TimeHelper.ExactlyOneDayPassed(jst, lastGameStart.Value);
    if (isConsecutive) {
      Inc();
    } else {
      SetAsFirst();
    }
  }

  // might be set as first time incorrectly if loading didn't succeed
  static void SetAsFirst() {
    _attendanceCount = 1;
  }

  // you should manually call GoogleEventSender.SendAchEvent()
  public static void Inc() {
    _attendanceCount++;
  }

  public static void Clear() {
    // Only the date is deleted. The next start is treated as the first and resets the count to 1.
    _lastGameStartDate.Delete();
  }
}
}
