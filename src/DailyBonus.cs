/*
 * Counts daily bonus requests made on the current just-date from TimeHelper and returns a
 * multiplier for each one. State is the date of the last request plus the request count for that
 * day. SerDe persists the date as an invariant-culture string, and DailyBonusUserState exposes it
 * as user state.
 */
using UnityEngine;

namespace Solitaire {

public static class DailyBonus {

  static System.DateTime? _lastRequestDate;
  static int _todayRequest;

  public struct SerDe {
    public string LastRequestDate;
    public int TodayRequest;
  }

  public static SerDe Serialize() {
    return new SerDe(){LastRequestDate = _lastRequestDate == null ? null : System.Convert.ToString(_lastRequestDate.Value, System.Globalization.CultureInfo.InvariantCulture), TodayRequest = _todayRequest};
  }

  public static void Load(SerDe serDe) {
    // A null string means no request was ever made; the date is parsed back with the same
    // invariant culture used by Serialize.
    _lastRequestDate = serDe.LastRequestDate != null ? System.Convert.ToDateTime(serDe.LastRequestDate, System.Globalization.CultureInfo.InvariantCulture) : (System.DateTime?)null;
    _todayRequest = serDe.TodayRequest;
  }

  public static void LoadDefault() {
    Clear();
  }

  #region Logical Code

  public static int JustGetTodayRequest() {
    return _todayRequest;
  }

  public static int CalTodayRequest() {
    // Read-only preview: reports 1 for a new day without changing any state, unlike Request.
    if (_lastRequestDate == null) { //始めてのリクエストならば今日リクエストした回数は1
      return 1;
    }
    
    System.DateTime jstNow = TimeHelper.NowJustDate();
    if (_lastRequestDate.Value != jstNow) { //前回のリクエストが今日のリクエストでなければ今日リクエストした回数は1
      return 1;
    }
    
    return _todayRequest;
  }

  /// <summary>
  /// Request() :    ex1) 2001/01/01 の 1回目の倍率 / ex2) 2001/01/01 の 2回目の倍率
  /// CalTodayRequest() : ex1) 2001/02/01 の 1回目の倍率 / ex2) 2001/02/01 の 2回目の倍率
  /// </summary>
  public static int Request() {
    // With no configured bonus count, every request yields multiplier 1 and the state is left
    // untouched.
    if (Economy.DailyBonusCount == 0) { return 1; }

    System.DateTime jstNow = TimeHelper.NowJustDate();
    // First request of a new day resets the counter to 1 and uses multiplier index 0.
    if (_lastRequestDate == null || _lastRequestDate.Value != jstNow) {
      _lastRequestDate = jstNow;
      _todayRequest = 1;
      return Economy.GetDailyBonusMultiplier(0);
    }

    // For example, with DailyBonusCount 3, the first call uses index 0 and sets the count to 1,
    // and the next calls use indexes 1 and 2. From the fourth call on, the result is 1 and the
    // count stays at 3.
    int count = _todayRequest;
    // 設定した回数を超えていたら1と返す。
    if (count >= Economy.DailyBonusCount) { return 1; }

    _todayRequest ++;
    return Economy.GetDailyBonusMultiplier(count);
  }

  #endregion

  public static void Clear() {
    _lastRequestDate = null;
    _todayRequest = 0;
  }
}

/// <summary>
/// Adapter that moves DailyBonus state through JSON under the key "DailyBonus".
/// </summary>
public class DailyBonusUserState : IUserState {
  public string SerialKey => "DailyBonus";
  public Newtonsoft.Json.Linq.JObject Serialize() => Newtonsoft.Json.Linq.JObject.FromObject(DailyBonus.Serialize());
  public void Load(Newtonsoft.Json.Linq.JObject data) => DailyBonus.Load(data.ToObject<DailyBonus.SerDe>());
  public void LoadDefault() => DailyBonus.LoadDefault();
}
}
