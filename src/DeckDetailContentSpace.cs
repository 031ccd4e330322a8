using Solitaire;
using UnityEngine;

namespace Solitaire {

// 덱 디테일의 Space가 특별히 표현할 컨텐츠가 있을 때 쓰는 전용 스크립트


public class DeckDetailContentSpace : MonoBehaviour {
	/// <summary>
	/// Picks one of three prefabs: the Space deck not owned, owned with the solarsystem item, or
	/// owned without it.
	/// </summary>
	private void Awake() {
		DeckDetailContentSpaceController controller = null;

		// NO Space deck
		bool hasDeck = MyDeck.HasDeck(DeckId.Space);
		if (hasDeck == false) {
			controller = R.DeckDetail.Content.InstantiateSpace_NoDeck();
		} else {

			// With Deck : In?
			DeckItemKey solarSystem = new DeckItemKey(DeckId.Space, "space_anim_solarsystem");
			bool completed = MyDeck.HasItem(solarSystem);

			if (completed) {
				controller = R.DeckDetail.Content.InstantiateSpace_Completed();
			} else {
				controller = R.DeckDetail.Content.InstantiateSpace_NotCompleted();
			}
		}

		controller.transform.SetParent(transform, worldPositionStays:false);

		// Link buttons
		if (controller.EnterCodeButton != null) {
			controller.EnterCodeButton.SetOnClick(OnClickEnterCode);
		}
		controller.SeeMyCodeButton.SetOnClick(OnClickSeeMyCode);
	}

	private void OnClickEnterCode() {
		// 친구 코드 씬으로 이동
		SceneLoader.LoadFriendsCode(SceneLoader.FriendsCodeLoadFrom.DeckDetail);
	}

	private void OnClickSeeMyCode() {
		// 팝업 생성
		Solitaire.FriendsCode.MyCodePopup.TryGenerateAndOpen();
	}
}

}
