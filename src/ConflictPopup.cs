/*
 * Shows a modal choice between the save on this device and one or two server saves, then reports
 * the pick through a callback. Open creates and parents the popup, and then ShowLoginConflict,
 * ShowUpdateConflict or ShowOtherGameData fills the title and the two ConflictPopupSaveSlot rows.
 * Pressing a slot's continue button marks the other slot deleted and reveals the re-select and OK
 * buttons, whose callbacks wait in _onReSelect and _onOk until one is pressed. The back key is
 * bound to the same choices, and Layout rearranges the title, slots and buttons for the screen
 * aspect.
 */
using System;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using Solitaire.ServerApi;
using static Solitaire.ServerApi.Member;
using UnityEngine;

namespace Solitaire
{
	public class ConflictPopup : ScreenAspectHandler
	{
		public Transform TitleRoot;
		public UILabel TitleMain;
		public UILabel TitleSub;

		public ConflictPopupSaveSlot LocalSlot;
		public ConflictPopupSaveSlot OtherSlot;

		public GameObject ButtonRoot;
		public UIWidget ReSelectButton;
		public UIWidget OkButton;
		public UIWidget CloseButton;

		/// <summary>
		/// Set together by ShowButtons and cleared together after either button fires, so a
		/// non-null _onReSelect means the buttons are up and a choice is pending.
		/// </summary>
		Action _onReSelect;
		Action _onOk;

		/// <summary>
		/// Set only by SetAllowClose, and lets the back key destroy the popup when no choice is
		/// pending.
		/// </summary>
		bool _allowClose;

		/// <summary>
		/// Instantiates the prefab and blocks game touches behind it. It parents the popup under
		/// the current UI root keeping local coordinates, and raises its panel depth to the
		/// conflict popup layer.
		/// </summary>
		public static ConflictPopup Open()
		{
			var popup = R.UI.InstantiateConflictPopup();
			popup.gameObject.AddComponent<GameTouchAutoBlock>();
			var parent = UIRoot.cur.transform;
			popup.transform.SetParent(parent, false);
			popup.FindPanel().depth = UIConfig.InGameDepth.ConflictPopup;
			return popup;
		}

		protected override void Start()
		{
			base.Start();

			ReSelectButton.SetOnClick(OnClickReSelect);
			OkButton.SetOnClick(OnClickOk);
			CloseButton.SetOnClick(Close);

			ChangeScreenAspect(Cur);
		}
		protected override void OnEnable()
		{
			base.OnEnable();
			// The back key acts as re-select while buttons are up. Otherwise it closes only if
			// closing was allowed, and in any other state it does nothing, so the back key can't
			// skip the choice.
			BackKeyBinder.Push(this, () =>
			{
				if (_onReSelect != null)
				{
					OnClickReSelect();
					return;
				}
				if (_allowClose)
				{
					Close();
					return;
				}
			});
		}
		void OnDisable()
		{
			// Removes this popup's back key handler so it can't fire while the popup is hidden or
			// after it is destroyed.
			BackKeyBinder.Erase(this);
		}
		public void SetAllowClose()
		{
			_allowClose = true;
			CloseButton.SetGOActive(true);
		}
		void Close()
		{
			Destroy(gameObject);
		}

		static string GetText(string key)
		{
			return ConflictText.Get(key);
		}
		static void SetText(UILabel label, string key)
		{
			TextFormatter.TryFill(label, ConflictText.Get(key));
		}

		static string GetSureText()
		{
			return GetText("sure_1");
		}
		/// <summary>
		/// Joins the shared first line with a second line chosen by key, then runs the result
		/// through TextFormatter.Replace, which the one-line overload doesn't do.
		/// </summary>
		static string GetSureText(string keySecondLine)
		{
			var t1 = ConflictText.Get("sure_1");
			var t2 = ConflictText.Get(keySecondLine);
			var t3 = t1 + "\n" + t2;
			return TextFormatter.Replace(t3);
		}
		void ShowListText(string keyLocal, string keyOther)
		{
			SetText(LocalSlot.Title, keyLocal);
			SetText(OtherSlot.Title, keyOther);
		}

		/// <summary>
		/// Resolves which account keys and save to continue with after login, from the local save
		/// and the device and store members. Choosing local reports null save data, which means
		/// keep the local save. When device and store both exist, the choice takes two rounds:
		/// first local against device, by recursing with a member that has no store, then the
		/// winner against store.
		/// </summary>
		public void ShowLoginConflict(JObject local, LoginResponse.AllMember remotes, UserStateRemote.ContinueLoginConflictWithChoice continueWithChoice)
		{
			var device = remotes.Device;
			var store = remotes.Store;

			SetText(TitleMain, "title_login_conflict");
			var sub = GetText("sub_login_conflict");

			if (local == null)
			{
				// With neither a local save nor a device member there is nothing to compare, so
				// the store member is passed on, deferred through Runner.Inst.DelayedCall, without
				// asking.
				if (device == null)
				{
					Debug.LogError("unhandled case, local and device both null");
					Runner.Inst.DelayedCall += () => continueWithChoice(store.AccessKey, store.SyncKey, store.Save.Data);
				}
				else
				{
					ShowListText("list_data_prev", "list_data_store");
					ShowSelectLocalAndOther(device.Save.Data, store.Save, sub, GetSureText("sure_2_store"), GetSureText("sure_2_prev"), useDevice =>
					{
						var member = useDevice ? device : store;
						continueWithChoice(member.AccessKey, member.SyncKey, member.Save.Data);
					});
				}
				return;
			}
			else
			{
				if (device == null)
				{
					ShowListText("list_data_cur", "list_data_store");
					ShowSelectLocalAndOther(local, store.Save, sub, GetSureText(), GetSureText("sure_2_cur"), useLocal =>
					{
						// Keeping local reuses the logged-in keys if there are any, else the
						// store's keys, and passes null save data so the local save stays.
						if (useLocal)
						{
							if (SyncInfo.IsLogined)
							{
								Debug.LogError("invalid case, logined but no device data");
								continueWithChoice(SyncInfo.AccessKey, SyncInfo.SyncKey, null);
							}
							else
							{
								continueWithChoice(store.AccessKey, store.SyncKey, null);
							}
						}
						else
						{
							continueWithChoice(store.AccessKey, store.SyncKey, store.Save.Data);
						}
					});
				}
				else if (store == null)
				{
					ShowListText("list_data_cur", "list_data_prev");
					ShowSelectLocalAndOther(local, device.Save, sub, GetSureText("sure_2_prev"), GetSureText("sure_2_cur"), useLocal =>
					{
						if (useLocal)
						{
							// Same rule as the store-only case above, but the fallback keys come
							// from the device member.
							if (SyncInfo.IsLogined)
							{
								continueWithChoice(SyncInfo.AccessKey, SyncInfo.SyncKey, null);
							}
							else
							{
								continueWithChoice(device.AccessKey, device.SyncKey, null);
							}
						}
						else
						{
							continueWithChoice(device.AccessKey, device.SyncKey, device.Save.Data);
						}
					});
				}
				// device and store both exist
				else
				{
					// Example: if the player keeps local in round one, the callback gets null save
					// data and round two offers current against store. If round one picked the
					// device save, round two offers that save against store and reports whichever
					// member wins.
					ShowLoginConflict(local, new LoginResponse.AllMember{Device = device}, (_lAccessKey, _lSyncKey, _lSaveData) =>
					{
						// Hides both slots and the buttons left from round one before the second
						// comparison is drawn.
						ResetAll();

						// The recursive call reports null save data exactly when local was chosen.
						var isLocal = _lSaveData == null;
						if (isLocal)
						{
							ShowListText("list_data_cur", "list_data_store");
							ShowSelectLocalAndOther(local, store.Save, sub, GetSureText("sure_2_store"), GetSureText("sure_2_cur"), useLocalAgain =>
							{
								if (useLocalAgain)
								{
									continueWithChoice(_lAccessKey, _lSyncKey, _lSaveData);
								}
								else
								{
									continueWithChoice(store.AccessKey, store.SyncKey, store.Save.Data);
								}
							});
						}
						else
						{
							ShowListText("list_data_prev", "list_data_store");
							ShowSelectLocalAndOther(_lSaveData, store.Save, sub, GetSureText("sure_2_store"), GetSureText("sure_2_prev"), useDevice =>
							{
								var member = useDevice ? device : store;
								continueWithChoice(member.AccessKey, member.SyncKey, member.Save.Data);
							});
						}
					});
				}
			}
		}

		/// <summary>
		/// Passes the player's bool straight through: true keeps the local save, false takes the
		/// latest server save.
		/// </summary>
		public void ShowUpdateConflict(JObject local, SaveData remote, UserStateRemote.ContinueUpdateConflictWithChoice continueWithChoice)
		{
			SetText(TitleMain, "title_update_conflict");
			ShowListText("list_data_cur", "list_data_latest");
			ShowSelectLocalAndOther(local, remote, GetText("sub_update_conflict"), GetSureText("sure_2_latest"), GetSureText("sure_2_cur"), useLocal =>
			{
				continueWithChoice(useLocal);
			});
		}

		/// <summary>
		/// Only the store save can be picked here. The local slot gets no continue button and is
		/// marked deleted once the store slot is chosen.
		/// </summary>
		public void ShowOtherGameData(JObject local, LoginMember store, Action<LoginMember> continueWithChoice)
		{
			SetText(TitleMain, "other_data_title");
			ShowListText("list_data_cur", "list_data_store");
			ShowSelectLocalAndOtherWhenCannotSelectLocal(local, store, GetText("other_data_sub"), GetSureText("sure_2_store"), GetSureText("sure_2_cur"), continueWithChoice);
		}

		/// <summary>
		/// Needs both callbacks. If either is null it logs an error and leaves the buttons hidden
		/// and the stored callbacks unchanged.
		/// </summary>
		void ShowButtons(Action onReSelect, Action onOk)
		{
			if (onReSelect == null || onOk == null)
			{
				Debug.LogError("no callback, no button");
				return;
			}
			ButtonRoot.SetActive(true);
			_onReSelect = onReSelect;
			_onOk = onOk;
		}

		/// <summary>
		/// Shows both slots with continue buttons. Picking one swaps the sub title for that side's
		/// confirmation text, overlays delete on the other slot and shows the buttons. OK then
		/// calls onSelectLocal with the side picked, while re-select restores the sub title and
		/// both continue buttons, and ShowContinueSlot also removes the delete overlay.
		/// </summary>
		public void ShowSelectLocalAndOther(JObject local, SaveData other, string titleSub, string titleSubForLocal, string titleSubForRemote, Action<bool> onSelectLocal)
		{
			Action reSelect = () =>
			{
				TitleSub.text = titleSub;
				LocalSlot.ShowContinueSlot();
				OtherSlot.ShowContinueSlot();
			};

			Action<bool> selectSlotAndShowButtons = useLocal =>
			{
				TitleSub.text = useLocal ? titleSubForLocal : titleSubForRemote;
				var unselected = useLocal ? OtherSlot : LocalSlot;
				unselected.ShowDelete();

				ShowButtons(reSelect, () => onSelectLocal(useLocal));
			};

			TitleSub.text = titleSub;
			LocalSlot.ShowLocal(local, () => selectSlotAndShowButtons(true));
			OtherSlot.ShowSave(other, () => selectSlotAndShowButtons(false));

			// Applied again here because the slots were just activated and filled.
			Layout(Cur);
		}

		/// <summary>
		/// Same flow, except the local slot has no continue button, so only the other slot can be
		/// chosen. Re-select clears the local delete overlay and restores the other slot's button.
		/// </summary>
		public void ShowSelectLocalAndOtherWhenCannotSelectLocal(JObject local, LoginMember other, string titleSub, string titleSubForLocal, string titleSubForOther, Action<LoginMember> onSelect)
		{
			Action reSelect = () =>
			{
				TitleSub.text = titleSub;
				LocalSlot.HideDelete();
				OtherSlot.ShowContinueSlot();
			};

			TitleSub.text = titleSub;
			LocalSlot.ShowLocal(local, null);
			OtherSlot.ShowSave(other.Save, () =>
			{
				TitleSub.text = titleSubForOther;
				LocalSlot.ShowDelete();
				ShowButtons(reSelect, () => onSelect(other));
			});

			Layout(Cur);
		}

		/// <summary>
		/// Used between the two rounds of a login conflict; the next Show call activates the slots
		/// again.
		/// </summary>
		public void ResetAll()
		{
			LocalSlot.gameObject.SetActive(false);
			OtherSlot.gameObject.SetActive(false);
			ButtonRoot.SetActive(false);
		}

		protected override void OnScreenAspectChange(ScreenAspect aspect)
		{
			Layout(aspect);
		}
		/// <summary>
		/// Tall screens stack the title, local slot, other slot and buttons down the centre at full
		/// scale. Otherwise the slots sit side by side at x = -322 and 322, scaled to 0.9, with the
		/// title and buttons moved nearer the middle.
		/// </summary>
		void Layout(ScreenAspect aspect)
		{
			var tall = aspect.IsTall();

			var title = TitleRoot;
			var local = LocalSlot.transform;
			var other = OtherSlot.transform;
			var buttonRoot = ButtonRoot.transform;

			if (tall)
			{
				title.SetLocalPosXY(0, 292);
				local.SetLocalScale1();
				local.SetLocalPosXY(0, 80);
				other.SetLocalScale1();
				other.SetLocalPosXY(0, -210);
				buttonRoot.SetLocalPosXY(0, -520);
			}
			else
			{
				title.SetLocalPosXY(0, 80);
				local.SetLocalScale(0.9f);
				local.SetLocalPosXY(-322, -77);
				other.SetLocalScale(0.9f);
				other.SetLocalPosXY(322, -77);
				buttonRoot.SetLocalPosXY(0, -282);
			}
		}

		/// <summary>
		/// Hides the buttons, runs the callback and only then clears both callbacks. A callback
		/// that set new buttons straight away would lose them, while the callbacks here only set
		/// them on a later slot click.
		/// </summary>
		void OnClickReSelect()
		{
			ButtonRoot.SetActive(false);
			if (_onReSelect != null)
			{
				_onReSelect();
				_onOk = null;
				_onReSelect = null;
			}
			else
			{
				Debug.LogError("no callback");
			}
		}
		/// <summary>
		/// Same order as re-select. In a two-round login conflict, this call draws round two.
		/// </summary>
		void OnClickOk()
		{
			ButtonRoot.SetActive(false);
			if (_onOk != null)
			{
				_onOk();
				_onOk = null;
				_onReSelect = null;
			}
			else
			{
				Debug.LogError("no callback");
			}
		}
	}
}
