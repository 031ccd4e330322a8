/*
 * Settings screen that binds each toggle to a persisted user setting, pushes some changes into the
 * running game, and lays its buttons out in one or two columns depending on screen aspect. Start
 * wires clicks and toggles once. OnEnable and OnDisable pair the FPS throttle, the back-key
 * binding and the access-key subscription. OnScreenAspectChange re-runs Layout and scrolls back to
 * the top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
	// UI/Panel
	public class SettingsPanel : ScreenAspectHandler
	{
		public TopBar TopBar;
		public UIScrollView ScrollView;
		public SettingsToggle CardToggle;
		public SettingsOrientationButton OrientationButton;
		public SettingsToggle FullScreenToggle;
		public SettingsToggle HandToggle;
		public SettingsToggle HintToggle;
		public SettingsToggle TimeAndMoveToggle;
		public SettingsToggle SoundToggle;
		public SettingsToggle TapToMoveToggle;
		public SettingsToggle AutoCompleteAlarmToggle;
		public SettingsLanguageButton LanguageButton;

		// appendix
		public Transform AppendixRoot;

		public UIWidget HowToPlayButton;
		public UIWidget OtherGameDataButton;
		public UIWidget FaceBookButton;
		public UIWidget RateOurGameButton;
		public UIWidget TOSButton;
		public UIWidget HelpButton;

		public UILabel Info;

		private DeckIdSnapShot _deckIdSnapShot = DeckIdSnapShot.Default;
		private FpsThrift _fpsThrift;

		protected override void Start()
		{
			base.Start();

			gameObject.AddComponent<UITouchFpsSmooth>();

			NGUIHelper.SetOnClick(OrientationButton.BG, OnClickOrientation);
			NGUIHelper.SetOnClick(LanguageButton.BG, OnClickLanguage);

			ConnectAllToggleAndSetValue();
			// Initial values were pushed with confirmation bypassed, so the redeal prompt only
			// applies to later clicks.
			CardToggle.PleaseConfirmToggle = ConfirmChangeCardToggle;

			// appendix
			NGUIHelper.SetOnClick(HowToPlayButton, () => TutorialPopup.Open());
			NGUIHelper.SetOnClick (FaceBookButton, Urls.OpenFacebook);
			NGUIHelper.SetOnClick (RateOurGameButton, OnClickRateOurGame);
			NGUIHelper.SetOnClick (TOSButton, Urls.OpenTOS);
			NGUIHelper.SetOnClick (HelpButton, Urls.OpenCS);

			TopBar.ClickCloseCallack += OnClose;

			// base class initialize
			ChangeScreenAspect(ScreenAspectHandler.Cur);
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			_fpsThrift.On();

			// Toggle colours are repainted only when _deckIdSnapShot.Take() returns true.
			TryRepaint();
			RefreshInfo();

			// Pushed here and erased in OnDisable, so the back key closes this panel only while it
			// is active.
			BackKeyBinder.Push(this, OnClose);
			SyncInfo.OnAccessKeyChanged += RefreshInfo;
		}

		private void OnDisable()
		{
			_fpsThrift.Off();

			BackKeyBinder.Erase (this);
			SyncInfo.OnAccessKeyChanged -= RefreshInfo;
		}

		private void ConnectAllToggleAndSetValue()
		{
			ConnectToggleAndSetValue(CardToggle, () => UserSettings.DrawNum.Is1(), SetCard);
			ConnectToggleAndSetValue(HandToggle, () => UserSettings.IsLeftHand, SetHand);
			ConnectToggleAndSetValue(HintToggle, UserSettings.IsHintEnabled);
			ConnectToggleAndSetValue(TimeAndMoveToggle, () => UserSettings.ShowTimeAndMove, SetTimeAndMove);
			ConnectToggleAndSetValue(SoundToggle, UserSettings.IsSoundEnabled);
			ConnectToggleAndSetValue(TapToMoveToggle, UserSettings.IsTapToMoveToggleEnabled);
			ConnectToggleAndSetValue(AutoCompleteAlarmToggle, UserSettings.IsAutoCompleteAlarmEnabled);
			ConnectToggleAndSetValue(FullScreenToggle, () => UserSettings.IsFullScreenEnabled, SetFullScreen);
		}

		/// <summary>
		/// The initial SetLeftEnabled runs before OnToggle is assigned here, so loading the current
		/// value does not write it back. Later, the setter runs only when the chosen value differs
		/// from what the getter reports.
		/// </summary>
		private static void ConnectToggleAndSetValue(SettingsToggle toggle, Func<bool> getter, Action<bool> setter)
		{
			toggle.SetLeftEnabled(getter(), true);
			toggle.OnToggle = value =>
			{
				if (getter() != value)
				{
					setter(value);
				}
			};
		}

		/// <summary>
		/// Pref-backed toggles write every reported value straight to the pref, with no comparison.
		/// </summary>
		private static void ConnectToggleAndSetValue(SettingsToggle toggle, PrefCacheBool pref)
		{
			toggle.SetLeftEnabled (pref, true);
			toggle.OnToggle = value => pref.Set (value);
		}

		private void TryRepaint()
		{
			if (!_deckIdSnapShot.Take ())
			{
				return;
			}

			foreach (var toggle in EachToggles ())
			{
				toggle.Repaint ();
			}
		}

		/// <summary>
		/// The left side of the card toggle means one-card draw: true becomes DrawRule.One and
		/// false becomes DrawRule.Three.
		/// </summary>
		private void SetCard(bool value)
		{
			UserSettings.DrawNum = value ? DrawRule.One : DrawRule.Three;
		}

		private void SetHand(bool value)
		{
			UserSettings.IsLeftHand.Set(value);

			// The setting is saved even when no game is running; the live game, if any, receives
			// the inverted flag.
			var game = GameManager.Cur;
			if (game != null)
			{
				game.ChangePlayingHand(!value);
			}
		}

		private void SetTimeAndMove(bool value)
		{
			UserSettings.ShowTimeAndMove.Set(value);

			var game = GameManager.Cur;
			if (game != null)
			{
				game.HUD.HUDPanel.ShowTimeAndMove(value);
			}
		}

		public void SetFullScreen(bool value)
		{
			// Skips the pref write and FullScreenHelper call when nothing changed.
			if (UserSettings.IsFullScreenEnabled == value)
			{
				return;
			}
			UserSettings.IsFullScreenEnabled.Set(value);
			FullScreenHelper.SetEnabled(value);
		}

		private void RefreshInfo()
		{
			string versionString = "Version: " + Version.Client;
			if (SyncInfo.IsLogined)
			{
				Info.text = versionString + "\nId: " + SyncInfo.AccessKey;
			}
			else
			{
				Info.text = versionString;
			}
		}

		/// <summary>
		/// Runs afterConfirm only on Yes, followed by a game scene reload. On No, the toggle's
		/// OnConfirmToggle is never reached, so its state and the setting stay as they were.
		/// </summary>
		private void ConfirmChangeCardToggle(bool isOneCardSelected, Action afterConfirm)
		{
			var popup = YesNoPopup.Open();

			var msg = isOneCardSelected
				? GameText.Get("settings_popup_3cards_msg")
				: GameText.Get("settings_popup_1card_msg");

			popup.SetMessage(msg).SetYesButton(GameText.Get("settings_popup_redeal"), () =>
			{
				afterConfirm();
				SceneLoader.LoadGame();
			}).SetNoButton(GameText.Get("settings_popup_cancel"));
		}

		public void OnClose()
		{
			var game = GameManager.Cur;
			if (game != null)
			{
				game.HUD.HideSettingsPanel();
			}
		}

		/// <summary>
		/// Places buttons in a grid 637 units apart and 180 rows down from -90. With stack 2: cur 0
		/// gives x = -0.5 (-318.5) and cur 1 gives x = 0.5 (318.5). With stack 1, x = 0. The ten
		/// buttons fill 5 rows in two columns, so the appendix sits at -90 - 5*180 + 45 = -945.
		/// </summary>
		void Layout(ScreenAspect aspect)
		{
			int stack = ScreenAspectHelper.Switch(aspect, 1, 2);
			int width = ScreenAspectHelper.Switch(aspect, 750, 600);
			int cur = 0;
			int row = 0;

			foreach (var button in EachButtons())
			{
				var x = cur + 0.5f - stack / 2.0f;
				button.FindWidget().width = width;
				button.localPosition = new Vector2(x * 637f, (-90 + -row * 180));

				if (++cur == stack)
				{
					cur = 0;
					row++;
				}
			}

			// Counts a half-filled last row, so the appendix is not drawn over it.
			if (cur != 0)
			{
				row++;
			}

			// appendix
			var appendix_y = -90 + -row * 180 + 45;
			AppendixRoot.SetLocalPosY(appendix_y);
		}

		void OnClickOrientation()
		{
			SettingsOrientationPopup.Open(() => OrientationButton.SetType());
		}

		void OnClickRateOurGame()
		{
			RateGameChecker.ForceDidRate();
			Urls.OpenStoreReview();
		}

		void OnClickLanguage()
		{
			SettingsLanguagePopup.Open (LanguageButton.SetLabel);
		}

		protected override void OnScreenAspectChange(ScreenAspect aspect)
		{
			Layout(aspect);
			ScrollView.SetScrollToTopAndStopDragMomentum(true);
		}

		IEnumerable<Transform> EachButtons()
		{
			yield return CardToggle.transform;
			yield return OrientationButton.transform;
			yield return FullScreenToggle.transform;
			yield return HandToggle.transform;
			yield return HintToggle.transform;
			yield return TimeAndMoveToggle.transform;
			yield return SoundToggle.transform;
			yield return TapToMoveToggle.transform;
			yield return AutoCompleteAlarmToggle.transform;
			yield return LanguageButton.transform;
		}

		/// <summary>
		/// Only SettingsToggle instances are listed; the orientation and language buttons are not
		/// repainted.
		/// </summary>
		IEnumerable<SettingsToggle> EachToggles()
		{
			yield return CardToggle;
			yield return FullScreenToggle;
			yield return HandToggle;
			yield return HintToggle;
			yield return TimeAndMoveToggle;
			yield return SoundToggle;
			yield return TapToMoveToggle;
			yield return AutoCompleteAlarmToggle;
		}
	}
}
