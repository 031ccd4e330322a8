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
			int num = (int)Wallet.Money;
			if ((float)num == this._lastValue)
			{
				return;
			}
			this._lastValue = Mathf.Lerp(this._lastValue, (float)num, 0.3f);
			int num2 = Mathf.RoundToInt(this._lastValue);
			if (num2 == num)
			{
				this._lastValue = (float)num;
			}
			this.Label.text = num2.ToString();
		}

		private void Reset()
		{
			this.Label.text = Wallet.Money.ToString();
			this._lastValue = (float)((int)Wallet.Money);
		}
	}
}
