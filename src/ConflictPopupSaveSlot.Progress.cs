/*
 * Shows a save's coin amount and its owned-deck count out of DeckDB.Count from that save's JSON; a
 * null object or a missing token shows 0.
 */
using Newtonsoft.Json.Linq;

namespace Solitaire
{
	public partial class ConflictPopupSaveSlot
	{
		void FillProgress(JObject data)
		{
			var money = data == null ? null : data.SelectToken("Wallet.Money");
			var decks = data == null ? null : data.SelectToken("MyDeck.Decks") as JArray;
			ProgressCoin.text = money == null ? "0" : money.ToString();
			ProgressDeck.text = (decks == null ? 0 : decks.Count) + "/" + DeckDB.Count;
		}
	}
}
