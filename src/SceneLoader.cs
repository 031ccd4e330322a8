/*
 * Handles scene navigation. Each loader first stores what the target scene needs in a static on
 * that scene's main class; LoadScene then raises BeforeLoad with the key and loads the scene named
 * after it. OnSceneWasLoaded must be called after each load to record the current scene, which
 * IsGameScene and IsChallengeScene read. Several gasha results are shown one scene load per
 * result, chained through the OK override.
 */
using System;
using UnityEngine.SceneManagement;

namespace Solitaire
{
	public static class SceneLoader
	{
		public enum FriendsCodeLoadFrom
		{
			DeckDetail,
		}

		public static event Action<SceneKey> BeforeLoad;

		static SceneKey _curScene = SceneKey.Start;

		public static void LoadScene(SceneKey key)
		{
			// BeforeLoad runs first, with the target key; the scene name must match the enum
			// member's name.
			BeforeLoad.CheckAndCall(key);
			SceneManager.LoadScene(key.ToString());
		}

		public static void LoadGame()
		{
			LoadScene(SceneKey.InGame);
		}

		public static void LoadGameAsInitial()
		{
			// The next game definition is popped and marked initial, and the save file is removed,
			// before the game scene loads.
			GameDef.PopNext();
			GameDef.Next.InitialGame = true;
			GameSaveAsFile.RemoveSaveFile();
			LoadGame();
		}

		public static void LoadCollection()
		{
			LoadScene(SceneKey.Collection);
		}

		public static void LoadChallenge()
		{
			LoadScene(SceneKey.Challenge);
		}

		public static void LoadDeckDetail(DeckId deckId)
		{
			DeckDetailMain.StartDeckId = deckId;
			LoadScene(SceneKey.DeckDetail);
		}

		public static void LoadOpenChest(DeckGasha.Result result, OpenChestMain.PlayState playStart, bool showMoreButton)
		{
			OpenChestMain.Vars = new OpenChestMain.Variables {
				GashaResultToShow = result,
				PlayStart = playStart,
				ShowMoreButton = showMoreButton,
			};
			LoadScene(SceneKey.OpenChest);
		}

		public static void LoadOpenChest(DeckGasha.Result[] results, Action onDone)
		{
			LoadOpenChestInTurn(results, 0, onDone);
		}

		static void LoadOpenChestInTurn(DeckGasha.Result[] results, int idx, Action onDone)
		{
			// With 3 results, index 0 plays the Intro and indexes 1 and 2 go straight to OpenBox.
			// OK on 0 or 1 loads the next result, and OK on 2 calls onDone. An empty array throws
			// on results[0].
			bool isLast = idx == results.Length - 1;
			OpenChestMain.Vars = new OpenChestMain.Variables {
				GashaResultToShow = results[idx],
				PlayStart = idx == 0 ? OpenChestMain.PlayState.Intro : OpenChestMain.PlayState.OpenBox,
				ClickOkOverrideOnce = isLast ? onDone : () => LoadOpenChestInTurn(results, idx + 1, onDone),
				ShowResultNum = true,
				ResultNumCur = idx + 1,
				ResultNumLast = results.Length,
			};
			LoadScene(SceneKey.OpenChest);
		}

		public static void LoadFriendsCode(FriendsCodeLoadFrom from)
		{
			switch (from) {
				case FriendsCodeLoadFrom.DeckDetail:
					FriendsCode.Main.CloseAction = () => LoadDeckDetail(DeckId.Space);
					break;
			}
			LoadScene(SceneKey.FriendsCode);
		}

		public static void OnSceneWasLoaded()
		{
			SceneKey key;
			// An active scene whose name is not a SceneKey is recorded as Start.
			_curScene = Enum.TryParse(SceneManager.GetActiveScene().name, out key) ? key : SceneKey.Start;
			AchievementProcessor.AfterSceneStart(_curScene);
		}

		public static bool IsGameScene()
		{
			return _curScene == SceneKey.InGame;
		}

		public static bool IsChallengeScene()
		{
			return _curScene == SceneKey.Challenge;
		}
	}
}
