using Solitaire;
using UnityEngine;

namespace Solitaire {


// DeckDetailMain이나 등등에서 참고하는 상태일 때
// 테이블, 구입 버튼을 보여줄 것인가?
//
public static class DeckDetailHelper {
	/// <summary>
	/// Coming-soon decks never show items. Space shows them only once the deck is owned.
	/// </summary>
	public static bool CanShowItems(DeckId deckId) {
		// 커밍 쑨 덱은 아이템을 보여주지 않는다
		if (deckId.IsComingSoon()) {
			return false;
		}
		// 스페이스 미구현
		if (deckId == DeckId.Space) {
			return MyDeck.HasDeck(DeckId.Space);
		}
		return true;
	}

	/// <summary>
	/// Follows the same rule as CanShowItems.
	/// </summary>
	public static bool CanShowUseButton(DeckId deckId) {
		return CanShowItems(deckId);
	}
}

}
