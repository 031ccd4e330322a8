/*
 * Signs the player in to Google Play Games through Unity's Social API and exposes the signed-in
 * store id. StoreAuth activates the platform in Setup and then runs at most one authentication at
 * a time. It remembers success for the rest of the session and asks the remote user state to log
 * in. StoreAuthWithUI wraps it: AuthOnSetup tries at startup only while a saved flag allows it,
 * and a client version change or a successful manual sign-in turns that flag back on.
 * AuthByUserRequest shows a loading panel around the attempt. VersionPrefSnapshot detects the
 * version change, and StoreId reads the id and display name from Social.localUser.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace Solitaire
{
  public static class StoreAuth
  {
    //============================================================================
    // init
    //============================================================================
    public static void Setup()
    {
      // Setup failures are logged, not rethrown, so startup continues without Play Games.
      try { SetupAndroid(); }
      catch (Exception e) { Debug.LogException(e); }
    }

    static void SetupAndroid()
    {
      var config = new PlayGamesClientConfiguration.Builder().Build();
      PlayGamesPlatform.InitializeInstance(config);
      PlayGamesPlatform.Activate();
    }

    //============================================================================
    // auth
    //============================================================================
    static bool _nowAuthing;
    static bool _authed;
    static Action<bool> _callback;
    public static bool Auth(Action<bool> callback)
    {
      // Returns false without calling callback when the network check fails, when the user is
      // already authenticated or when an attempt is running. True means Authenticate was started
      // with OnAuthDone as its callback.
      if (!NetworkHelper.CheckReachable()) { return false; }

      if (_authed) { return false; }
      if (_nowAuthing) { return false; }

      // A callback left from an earlier attempt is called with false before it is replaced.
      if (_callback != null) { _callback.CheckAndCall(false); }
      _nowAuthing = true;
      _callback = callback;
      try { Social.localUser.Authenticate(OnAuthDone); return true; }
      catch (Exception e) { Debug.LogException(e); _nowAuthing = false; _callback = null; return false; }
    }
    public static void OnAuthDone(bool success)
    {
      _nowAuthing = false;

      if (success)
      {
        // _authed is never cleared, so after one success every later Auth call returns false for
        // this session.
        _authed = true;
        // 認証しているがログインしていないことがある
        UserStateRemote.RequestLogin();
      }

      _callback.CheckAndCall(success);
      _callback = null;
    }
  }

  public class VersionPrefSnapshot
  {
    public VersionPrefSnapshot(string key) { _key = key; }

    readonly string _key;

    bool _isCaptured;

    /// <summary>
    /// Only the first call on an instance compares anything: it reads the saved version, compares
    /// it with Version.Client and stores the new value if they differ. Every later call returns
    /// false.
    /// </summary>
    public bool CaptureAndCheckChanged()
    {
      if (_isCaptured) { return false; }
      _isCaptured = true;

      var prevVersion = PlayerPrefs.GetString(_key);
      var nowVersion = Version.Client;
      var isChanged = (prevVersion != nowVersion);
      if (isChanged) { PlayerPrefs.SetString(_key, nowVersion); }
      return isChanged;
    }
  }

  public static class StoreAuthWithUI
  {
    //============================================================================
    // init
    //============================================================================
    static bool _isInited;
    static void Init()
    {
      if (_isInited) { return; }
      _isInited = true;

      // A new client version turns the startup attempt back on, even if an earlier startup attempt
      // failed.
      if (_lastInitVersion.CaptureAndCheckChanged())
      {
        _canRequestOnSetup.Set(true);
      }
    }

    //============================================================================
    // auth
    //============================================================================
    static readonly PrefCacheBool _canRequestOnSetup = new PrefCacheBool("StoreAuth_CanRequestOnSetup", true);
    static readonly VersionPrefSnapshot _lastInitVersion = new VersionPrefSnapshot("StoreAuth_LastInitVersion");

    public static void AuthOnSetup()
    {
      Init();
      // The PrefCacheBool converts implicitly to its cached value here.
      if (!_canRequestOnSetup) { return; }

      StoreAuth.Auth(
        (success) =>
        {
          // A failed startup attempt turns off further startup attempts until a version change or
          // a successful manual sign-in. If Auth refuses to start, this callback never runs and
          // the flag stays as it is.
          _canRequestOnSetup.Set(success);
        }
      );
    }

    public static void AuthByUserRequest(Action<bool> callback)
    {
      Init();
      // If the reachability check fails, this returns without opening the panel or calling
      // callback.
      if (!NetworkHelper.CheckReachableAndOpenNoInternet()) { return; }

      LoadingPanel.OpenWithTimeout();
      var result = StoreAuth.Auth(
        (success) =>
        {
          if (success) { _canRequestOnSetup.Set(true); }
          LoadingPanel.Close();
          callback.CheckAndCall(success);
        }
      );
      // When Auth refuses to start, its callback never runs, so the panel is closed here and the
      // caller's callback is not called.
      if (!result) { LoadingPanel.Close(); }
    }
  }

  public static class StoreId
  {
    /// <summary>
    /// Counts as logged in only when the local user is authenticated and has a non-empty id.
    /// </summary>
    public static bool IsLogined { get { return !string.IsNullOrEmpty(Id); } }

    public static string Real
    {
      get
      {
        var local = Social.localUser;
        if (local == null) { return string.Empty; }
        if (!local.authenticated) { return string.Empty; }
        return local.id;
      }
    }

    public static string UserName
    {
      get
      {
        var local = Social.localUser;
        if (local == null || !local.authenticated) { return string.Empty; }
        if (string.IsNullOrEmpty(local.userName)) { return string.Empty; }
        // The name "Lerpz" is treated the same as an empty name.
        if (local.userName == "Lerpz") { return string.Empty; }
        return local.userName;
      }
    }
    public static string Id
    {
      get
      {
        return Real;
      }
    }
  }
}
