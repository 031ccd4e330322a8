/*
 * Shows the wallet money, easing the displayed number toward the real value. Every 0.05 s tick
 * moves _lastValue 30% of the way to the money and shows the rounded result, then snaps once the
 * rounded value matches. For example, going from 100 to 200 shows 130, then 151, and so on.
 * OnEnable and the -1 sentinel both reset the display to the exact amount.
 */
using UnityEngine;

namespace Solitaire
{
	public class GalleryCoinView : MonoBehaviour
	{
		public UILabel Label;

		private float _lastValue = -1f;

		private PeriodTimer _updateTimer = new PeriodTimer(0.05f);

		private void OnEnable()
		{
			this.Reset();
		}

		private void Update()
		{
			if (!this._updateTimer.Update())
			{
				return;
			}
			if (this._lastValue == -1f)
			{
				this.Reset();
			}
			int money = (int)Wallet.Money;
			if (money == this._lastValue)
			{
				return;
			}
			this._lastValue = Mathf.Lerp(this._lastValue, money, 0.3f);
			int shownValue = Mathf.RoundToInt(this._lastValue);
			if (shownValue == money)
			{
				this._lastValue = money;
			}
			this.Label.text = shownValue.ToString();
		}

		private void Reset()
		{
			this.Label.text = Wallet.Money.ToString();
			this._lastValue = (int)Wallet.Money;
		}
	}
}
