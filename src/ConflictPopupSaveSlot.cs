/*
 * Displays one save in the conflict popup: device and user name, last sync time and progress, with
 * either a continue button or a delete overlay. The popup fills it with ShowLocal or ShowSave and
 * then switches between ShowContinueSlot and ShowDelete as the player picks. OnClickContinue is
 * replaced on each Show call.
 */
using System;
using Newtonsoft.Json.Linq;
using static Solitaire.ServerApi.Member;
using UnityEngine;

namespace Solitaire
{
	public partial class ConflictPopupSaveSlot : MonoBehaviour
	{
		public UILabel Title;
		public UILabel DeviceName;
		public UILabel LastSyncTime;
		public UILabel ProgressCoin;
		public UILabel ProgressDeck;

		public GameObject ContinueSlot;
		public UIWidget ContinueButton;
		public UIWidget ContinueCheck;

		public GameObject DeleteOverlay;

		public Action OnClickContinue;

		void Start()
		{
			// Swaps the button for the check mark before notifying the popup.
			ContinueButton.SetOnClick(() =>
			{
				ContinueButton.SetGOActive(false);
				ContinueCheck.SetGOActive(true);
				OnClickContinue.CheckAndCall();
			});
		}

		/// <summary>
		/// Example: an empty user name with device "Tablet" gives just "Tablet"; otherwise the user
		/// name sits on the line above the device name.
		/// </summary>
		static string MakeDisplayString(string userName, string deviceName)
		{
			if (string.IsNullOrEmpty(userName)) return deviceName;
			return userName + "\n" + deviceName;
		}

		/// <summary>
		/// Parses the stored time with the invariant culture, converts it to local time and formats
		/// it as month/day/year above 24-hour time.
		/// </summary>
		static string MakeLastSyncTime(MetaInfo meta)
		{
			var date = Convert.ToDateTime(meta.LastSyncTime, System.Globalization.CultureInfo.InvariantCulture).ToLocalTime();
			return date.ToString("MM/dd/yyyy\nHH:mm:ss");
		}

		/// <summary>
		/// A null onContinue hides the continue area so this slot can't be picked, and null data
		/// logs an error and hides the whole slot. LastSyncTime is left untouched here.
		/// </summary>
		public void ShowLocal(JObject data, Action onContinue)
		{
			if (data == null)
			{
				Debug.LogError("local data is null");
				gameObject.SetActive(false);
				return;
			}

			gameObject.SetActive(true);
			if (onContinue != null)
			{
				ShowContinueSlot();
			}
			else
			{
				HideContinueSlot();
			}
			DeviceName.text = MakeDisplayString(StoreId.UserName, UserStateHelper.GenerateDeviceName());
			FillProgress(data);
			OnClickContinue = onContinue;
		}

		public void ShowSave(SaveData save, Action onContinue)
		{
			gameObject.SetActive(true);
			ShowContinueSlot();
			var meta = save.Meta;
			// A save without meta gets fixed placeholder labels in place of device name and sync
			// time.
			if (meta == null)
			{
				DeviceName.text = "EMPTY SLOT";
				LastSyncTime.text = "NEW DATA";
			}
			else
			{
				DeviceName.text = MakeDisplayString(meta.StoreUserName, meta.DeviceName);
				LastSyncTime.text = MakeLastSyncTime(meta);
			}
			FillProgress(save.Data);
			OnClickContinue = onContinue;
		}

		public void ShowContinueSlot()
		{
			HideDelete();
			ContinueSlot.SetActive(true);
			ContinueButton.SetGOActive(true);
			ContinueCheck.SetGOActive(false);
		}
		public void HideContinueSlot()
		{
			ContinueSlot.SetActive(false);
		}

		public void ShowDelete()
		{
			HideContinueSlot();
			DeleteOverlay.SetActive(true);
		}
		public void HideDelete()
		{
			DeleteOverlay.SetActive(false);
		}
	}
}
