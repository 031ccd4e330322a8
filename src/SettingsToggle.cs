/*
 * Two-button switch where the left button stands for true. A change can be routed through an
 * optional confirmation callback before it is stored, repainted and reported through OnToggle.
 */
using System;
using UnityEngine;

namespace Solitaire
{
	public class SettingsToggle : MonoBehaviour
	{
		public SettingsToggleThemeApplier Left;
		public SettingsToggleThemeApplier Right;

		// bool is nextToggleValue, Action is afterConfirm
		public Action<bool, Action> PleaseConfirmToggle = null;
		public Action<bool> OnToggle = null;

		private bool? _leftSelected = null;

		void Start()
		{
			NGUIHelper.SetOnClick(Left.gameObject, () => SetLeftEnabled(true, false));
			NGUIHelper.SetOnClick(Right.gameObject, () => SetLeftEnabled(false, false));
		}

		public void SetLeftEnabled(bool enabled, bool byPassConfirm)
		{
			// nothing changed
			if (_leftSelected == enabled && _leftSelected != null)
			{
				return;
			}

			if (byPassConfirm || PleaseConfirmToggle == null)
			{
				OnConfirmToggle(enabled);
			}
			else
			{
				// If the confirmation callback never invokes afterConfirm, the stored choice and
				// its visuals stay unchanged.
				PleaseConfirmToggle(enabled, () => OnConfirmToggle(enabled));
			}
		}

		public void Repaint()
		{
			if (_leftSelected == null)
			{
				return;
			}

			Left.Refresh(_leftSelected.Value);
			Right.Refresh(!_leftSelected.Value);
		}

		private void OnConfirmToggle(bool leftEnabled)
		{
			_leftSelected = leftEnabled;

			Repaint();

			OnToggle.CheckAndCall(leftEnabled);
		}
	}
}
