/*
 * Player options stored as cached preferences, each under a key that MakeKey prefixes with
 * "UserSettings_". Most options are exposed directly as PrefCacheBool or PrefCacheEnum fields,
 * with defaults given at construction. The draw rule and right-handedness are computed views over
 * stored booleans. The key strings are what gets stored, so renaming one makes existing players
 * fall back to that option's default.
 */
using UnityEngine;

namespace Solitaire
{
  public static class UserSettings
  {
    /// <summary>
    /// MakeKey("IsDrawOne") gives "UserSettings_IsDrawOne". UserEquip uses the same prefix for
    /// "UserSettings_EquipDeck", so no setting here may use the name "EquipDeck".
    /// </summary>
    static string MakeKey(string key) { return "UserSettings_" + key; }

    //============================================================================
    // draw num
    //============================================================================
    static readonly PrefCacheBool _isDrawOne = new PrefCacheBool(MakeKey("IsDrawOne"), true);
    /// <summary>
    /// The draw rule is stored as one bool: true reads as One and false as Three. Any rule for
    /// which Is1 is false is therefore saved, and later read back, as Three.
    /// </summary>
    public static DrawRule DrawNum
    {
      get { return _isDrawOne ? DrawRule.One : DrawRule.Three; }
      set { _isDrawOne.Set(value.Is1()); }
    }

    public static readonly PrefCacheBool ShowTimeAndMove = new PrefCacheBool(MakeKey("ShowTimeAndMove"), true);

    //============================================================================
    // hand
    //============================================================================
    public static readonly PrefCacheBool IsLeftHand = new PrefCacheBool(MakeKey("IsLeftHand"), false);
    /// <summary>
    /// Not stored; it is always the opposite of IsLeftHand.
    /// </summary>
    public static bool IsRightHand { get { return !IsLeftHand; } }

    //============================================================================
    // hint
    //============================================================================
    public static readonly PrefCacheBool IsHintEnabled = new PrefCacheBool(MakeKey("IsHintEnabled"), true);

    //============================================================================
    // bgm, se
    //============================================================================
    public static readonly PrefCacheBool IsSoundEnabled = new PrefCacheBool(MakeKey("IsSoundEnabled"), true);

    //============================================================================
    // tap setting
    //============================================================================
    public static readonly PrefCacheBool IsTapToMoveToggleEnabled = new PrefCacheBool(MakeKey("IsTapToMoveToggleEnabled"), true);
    public static readonly PrefCacheBool IsAutoCompleteAlarmEnabled = new PrefCacheBool(MakeKey("IsAutoCompleteAlarmEnabled"), true);

    //============================================================================
    // orientation
    //============================================================================
    public static readonly PrefCacheEnum<UserOrient> Orientation = new PrefCacheEnum<UserOrient>(MakeKey("ScreenOrientation"), UserOrient.Auto);

    //============================================================================
    // full screen
    //============================================================================
    public static readonly PrefCacheBool IsFullScreenEnabled = new PrefCacheBool(MakeKey("IsFullScreenEnabled"), false);

    //============================================================================
    // has seen tutorial
    //============================================================================
    public static readonly PrefCacheBool HasSeenTutorialButton = new PrefCacheBool(MakeKey("HasSeenTutorial"), false);
  }
}
