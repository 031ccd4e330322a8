/*
 * Button with separate enabled and disabled looks. Init shows the matching widget, points the
 * press-scale animation at it, and binds the click to the handler for that state.
 */
using System;
using UnityEngine;

namespace Solitaire
{
	public class StorePopupButton : MonoBehaviour
	{
		public UIWidget Enabled;
		public UIWidget Disabled;
		bool _isEnabled = true;

		public void Init(bool isEnabled, Action onClickEnable, Action onClickDisabled)
		{
			_isEnabled = isEnabled;

			var ani = GetComponent<UIButtonScale>();
			if (ani != null)
			{
				ani.tweenTarget = !isEnabled ? Disabled.transform : Enabled.transform;
			}
			Enabled.SetGOActive(_isEnabled);
			Disabled.SetGOActive(!_isEnabled);
			var widget = this.FindWidget();
			if (isEnabled)
			{
				NGUIHelper.SetOnClick(widget, onClickEnable);
			}
			else
			{
				NGUIHelper.SetOnClick(widget, onClickDisabled);
			}
		}
	}
}
