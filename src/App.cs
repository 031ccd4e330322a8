/*
 * Persistent app controller: it initializes subsystems once, runs their per-frame and 100 ms
 * updates, and saves state when the app goes to background or quits. Init does the synchronous
 * setup, then staggers preload, sync, store, patch, version, friends and Facebook work over about
 * five seconds. Quit, OnApplicationPause and OnApplicationQuit share _isInBackground and _isQuited
 * so that saving runs once per transition. Save conflicts reach a popup through delegates set in
 * Init.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

using Solitaire.ServerApi;


namespace Solitaire
{
	public class App :Singleton<App>
	{
		bool _isInited;		// GA_Init で初期化されても初期化したいので判定

		bool _isInBackground;	// OnApplicationPause は複数回呼ばれることがあるので、無意味な 2 回目以降を弾くために使う
		bool _isQuited;		// Application.Quit 即時に呼んで 1 Frame だけ遅れるまでに fake event 割り込みによって InGame に入れたりするレースコンディションがあったので、それ対策。


		/// <summary>
		/// When true, ApplicationPauseCommonProcedure only sets the background flag and skips the
		/// pause timer and all saves.
		/// </summary>
		public bool SkipBackgroundProcedure;


		void Awake()
		{
			if( ApplicationIsQuitting ) return;

			Init();
		}

		public void Init()
		{
			// Awake and outside callers such as the Init component may both call this; the flag
			// turns every call after the first into a no-op.
			if( _isInited ) return;
			_isInited = true;


			TimeScale.Setup();

			Application.targetFrameRate = FpsLimit.Target;

			FullScreenHelper.SetEnabled( UserSettings.IsFullScreenEnabled );

			// 無操作時ロック時刻
			// https://ja.docs.unity3d.com/ScriptReference/Screen-sleepTimeout.html
			Screen.sleepTimeout = Config.App.ScreenSleepTimeout;	// sec


			SetupDBs();

			UserStateLocal.Load();	// この中で読む値がシステムの根幹ならロードを最優先でこの辺で行う


			UserStateRemote.Setup();
			// Conflicts found during login or update are handed to these methods. They ask the
			// user through a popup and pass the answer back through the continuation delegate.
			UserStateRemote.PleaseResolveLoginConflict = ResolveUserStateLoginConflict;
			UserStateRemote.PleaseResolveUpdateConflict = ResolveUserStateUpdateConflict;


			AchievementNotificationQueue.Init();
			StoreAuth.Setup();

			CeremonyNext.Setup();

			SceneManager.sceneLoaded += OnSceneWasLoaded;


			// MEMO: プリフェッチはフレーム時間が伸びるのであまり早くてもメリットがない(分散させたいだけなのでどのみち時間がかかる想定)
			Invoke( "InitAfterShortDelay", 0.1f );
			StartCoroutine( InitAfterLongDelay() );


			Invoke( "StartPatch", 4f );
		}

		void InitAfterShortDelay()
		{
			UIEventListener.commonPlaySoundOnClick += go => { R.Sound.PlayButtonClick(); };

			PreloadPersistentResources();

			UserStateRemote.RequestTrySync();

			IAP.Inst.RequestInitialize();
		}

		IEnumerator InitAfterLongDelay()
		{
			var delay = new WaitForSeconds( 0.1f );

			yield return new WaitForSeconds( 5f );


			Check.FetchLatestVersionIfNeeded();	// yield return しない
			FriendsCode.Manager.RequestInfo( null );


			yield return delay;

			// NOTE: スペック低い端末では仮に T5 にしても割り込みで入る処理が重いとフレームを盛大に喰って逆にフリーズ感が出てしまう
			InitFB();
		}

		void InitFB()
		{
			if( Facebook.Unity.FB.IsInitialized ) {
				Facebook.Unity.FB.ActivateApp();
				return;
			}

			Facebook.Unity.FB.Init( () => {
				if( Facebook.Unity.FB.IsInitialized ) {
					// Signal an app activation App Event
					Facebook.Unity.FB.ActivateApp();

				} else {
					// Failed to Initialize the FB SDK
				}
			}, null, null );
		}

		void StartPatch()
		{
			GalleryPatch.Start();
		}

		static void PreloadPersistentResources()
		{
			R.DeckUI.Preload();
			R.InGame.Preload();
			R.HUD.Preload();
			R.UI.Preload();

			R.Sound.Preload();
			R.InGameSound.Preload();
			R.Gallery.Preload();
		}

		static void SetupDBs()
		{
			KeyInt.Setup();

			Economy.Setup();

			DealDBs.Setup();

			AchievementDB.Setup();

			DeckThemeDB.Setup();
		}


		void OnEnable()
		{
			StartCoroutine( UpdateEvery100Ms() );
		}

		void Update()
		{
			// Reapplied every frame, so a change to FpsLimit.Target takes effect on the next
			// frame.
			Application.targetFrameRate = FpsLimit.Target;

			BackKeyBinder.Update();

			Net.Update();

			RunningTimeMeasure.Update();

			LoadingPanel.Update();

			UserStateRemote.Update();
		}

		IEnumerator< object > UpdateEvery100Ms()
		{
			while( true ) {
				IAP.Inst.Update();

				AchievementNotificationQueue.Update();

				// The realtime wait keeps this 100 ms tick running even when Time.timeScale is 0.
				yield return new WaitForSecondsRealtime( 0.1f );
			}
		}


		public void ResolveUserStateLoginConflict(
			string status,
			JObject local, Member.LoginResponse.AllMember remotes,
			UserStateRemote.ContinueLoginConflictWithChoice continueWithChoice
		) {
			var popup = ConflictPopup.Open();
			popup.ShowLoginConflict( local, remotes, ( string revision, string stat, JObject data ) => {
				continueWithChoice( revision, stat, data );

				// A null data choice only closes the popup; any other choice reloads the game from
				// its initial scene.
				if( data == null ) {
					popup.DestroyGO();
				} else {
					SceneLoader.LoadGameAsInitial();
				}
			} );
		}

		public void ResolveUserStateUpdateConflict(
			JObject local, Member.SaveData remote,
			UserStateRemote.ContinueUpdateConflictWithChoice continueWithChoice
		) {
			var popup = ConflictPopup.Open();
			popup.ShowUpdateConflict( local, remote, ( bool useLocal ) => {
				continueWithChoice( useLocal );

				// Keeping local data only closes the popup; taking the remote data reloads the
				// game from its initial scene.
				if( useLocal ) {
					popup.DestroyGO();
				} else {
					SceneLoader.LoadGameAsInitial();
				}
			} );
		}


		public void Quit()
		{
			if( _isQuited ) {
				Debug.LogError("already quited.");
				return;
			}
			if( _isInBackground ) {
				Debug.LogError("already in background, continue.");
			}

			_isQuited = true;

			ApplicationPauseCommonProcedure();

			// This is set after the save above, not before, or that save would be skipped; from
			// now on every pause or quit callback skips saving.
			SkipBackgroundProcedure = true;

			Application.Quit();
		}

		void OnApplicationPause( bool pauseStatus )
		{
			// Repeated calls with the same status are ignored, for example a second pause(true)
			// while already in background.
			if( _isInBackground == pauseStatus ) return;

			if( pauseStatus )
				ApplicationPauseCommonProcedure();
			else
				ApplicationResumeCommonProcedure();
		}

		void OnApplicationQuit()
		{
			// Skipped when a pause or Quit has already run the save.
			if( _isInBackground || _isQuited ) return;


			_isInBackground = true;

			_isQuited = true;

			ApplicationPauseCommonProcedure();
		}

		void ApplicationPauseCommonProcedure()
		{
			_isInBackground = true;

			if( SkipBackgroundProcedure ) return;


			RunningTimeMeasure.Pause();

			UserStateLocal.Save();
			CeremonyReserved.Save();
			PlayerPrefs.Save();
		}

		public static void ClearLocalDataNotIncludedInSync()
		{
			UserEquip.SetDeck( DeckId.Default );

			RunningTimeMeasure.Clear();

			DeckGashaInitial.ClearCache();

			MyNewMarkers.ClearDeckAndItem();
			MyNewMarkers.ClearGallery();

			CeremonyReserved.Clear();
			CeremonyDiscovery.Clear();

			AchievementNotificationQueue.Clear();

			FriendsCode.Manager.Clear();
		}

		void ApplicationResumeCommonProcedure()
		{
			_isInBackground = false;

			RunningTimeMeasure.Resume();

			UserStateRemote.RequestTrySync();
		}


		void OnSceneWasLoaded( Scene scene, LoadSceneMode loadSceneMode )
		{
			SceneLoader.OnSceneWasLoaded();
		}
	}
}
