/*
 * Runs one solitaire game scene. Awake picks the deal or restores a save, and Start builds the
 * board and replays the saved history. After that, each unpaused frame takes one command result
 * from the core and plays its card animations and sounds. A state machine with the states Setup,
 * Ready, Play, Pause, Stop, AutoComplete, Ceremony and GameEnd drives tap-to-start, timing,
 * auto-complete, the win ceremony and the result screen, and it blocks touch input outside Ready
 * and Play. A win settles money, stats and records into ProducingResult; restarts, scene changes,
 * the back key and app pause save progress through GameDef.Next or a file. Cards hidden under
 * others in stock, waste and foundation are deactivated rather than drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire {

	public class GameManager : ScreenAspectHandler {
		/// <summary>
		/// Set in Awake and cleared in OnDestroy only while it still points at this instance, so
		/// destroying an older manager cannot clear a newer one.
		/// </summary>
		public static GameManager			Cur;

		// Serialized ==============================
		/// <summary>
		/// カメラ
		/// </summary>
		public Camera						MainCamera;
		/// プレースメント計算
		public LayoutManager				Layout;
		/// ゲームの HUD
		public HUDManager 					HUD;
		/// ゲーム盤面
		public GameBoard 					Board;
		/// <summary>
		/// Touches are force-cancelled before each result animation and on rotation; its IsBlocked
		/// flag is keyed by this object's instance id.
		/// </summary>
		public TouchEventManager			TouchEventManager;
		/// 隠し要素
		[System.NonSerialized]
		public GameMod						Mod;

		// internal ================================
		/// ゲームの性質(ドロー数など)
		public GameDef	CurrentDef	{ get; private set; }
		/// ゲームロジック
		public DrawRule			DrawNum			{ get { return Core.DrawRule; } }
		/// <summary>
		/// Read from UserEquip.Deck once in Start and then used for the atlas, theme, mod and
		/// ceremony, so the whole scene uses one deck even if the equipped deck changes.
		/// </summary>
		public DeckId		InitDeckId		{ get; private set; }
		/// <summary>
		/// Comes from saved data or a freshly chosen deal in Awake, and is written back by Save and
		/// by a retry so the same deal can be laid out again.
		/// </summary>
		public DealKey					InitDeal		{ get; private set; }
		/// <summary>
		/// Created in Awake, so it is already present when Start lays out the deal and restores the
		/// history.
		/// </summary>
		public GameCore					Core			{ get; private set; }
		/// <summary>
		/// Created in Start, so it is null during Awake.
		/// </summary>
		public CeremonyManager			CeremonyManager	{ get; private set; }
		public GameHinter			Hinter			{ get; private set; }
		/// <summary>
		/// The read-only helpers live for the whole scene; the rest of the class only mutates them.
		/// </summary>
		public readonly GameTimer		Timer		= new GameTimer();
		public readonly GameStateManager	Fsm			= new GameStateManager();
		/// <summary>
		/// Filled by ApplyResult during the win, then handed to the HUD and to the ceremony choice.
		/// </summary>
		public readonly GameResult		ProducingResult	= new GameResult();
		public readonly GameSoundPlayer	SoundPlayer	= new GameSoundPlayer();

		/// <summary>
		/// Set on the first entry into Play. It gates both save methods and decides whether
		/// repositioning snaps cards into place or parks them off-screen for the deal animation.
		/// </summary>
		bool	_hasStartedPlay;
		/// <summary>
		/// Set once the ceremony starts; from then on CardAndSlotReposition does nothing, so the
		/// ceremony keeps control of card positions.
		/// </summary>
		bool	_hasPlayedCeremony;
		/// <summary>
		/// Restored from saved data, so the no-hint stat is counted at most once per game even
		/// across resumes.
		/// </summary>
		bool	_didSeeNoAvailableHint;
		/// <summary>
		/// Holds this frame's ProcessResult return value. The Play update reads it through
		/// OnResultProcessedJustBefore later in the same Update, after the animation has been
		/// started.
		/// </summary>
		bool	_resultProcessedJustBefore;
		/// <summary>
		/// Invoked during WinAndTransitToNext, after the result is shown and before the state
		/// machine moves to Ceremony.
		/// </summary>
		public Action	JustAfterWin;

		public Transform					BoardRoot			{ get { return Board.transform; } }
		public bool						HasWin				{ get; private set; }
		/// <summary>
		/// True from Ceremony onward; screen rotation then leaves the cards alone.
		/// </summary>
		public bool						WasUIStarted		{ get { return Fsm.AnyState(GameState.Ceremony, GameState.GameEnd); } }

		/// <summary>
		/// Cleared when the player declines the auto-complete prompt, so the prompt is not raised
		/// again in this scene; the undo and auto-complete buttons still swap.
		/// </summary>
		bool							_canShowAutoCompleteLayer = true;

		// ========================================
		#region カード配置

		public CardGO[] GetCardGOsFrom(CardKey cardKey) {
			// Maps every key the core returns for this card to its board object, keeping the
			// core's order.
			CardKey[]	cardKeys = Core.GetCardKeysFrom(cardKey);
			CardGO[]	cardGOs = new CardGO[cardKeys.Length];
			
			for (int i = 0; i != cardKeys.Length; ++i) {
				cardGOs[i] = Board[cardKeys[i]];
			}
			return cardGOs;
		}

		public Vector3 SearchPos(CardKey cardKey) {
			return Layout.GetPos(Core.GetCardLoc(cardKey));
		}

		/// <summary>
		/// Snaps every waste card to its slot from the bottom; only the three keys from TopN(3)
		/// stay active. For example, with 10 waste cards, indices 7 to 9 would be the active ones
		/// if TopN returns the top three.
		/// </summary>
		void RepositionWasteCards() {
			CardKey[]	visibleKeys = Core.Waste.TopN(3);
			
			for (int i = 0; i != Core.Waste.Count; ++i) {
				CardKey	cardKey = Core.Waste[(PileIdx)i].Key;
				CardGO	cardGO = Board[cardKey];
				cardGO.SetGOActive( visibleKeys.Contains(cardKey) );
				cardGO.transform.position = Layout.WasteFromBottom((PileIdx)i);
			}
			
			ShowLeftShadowInWaste();
		}

		/// <summary>
		/// An empty stock returns early. Otherwise every stock card is placed, and only the top
		/// card stays active, because the cards below it are fully covered.
		/// </summary>
		void RepositionStockCards() {
			Card	top = Core.Stock.Top();
			if (top == null) {
				return;
			}
			
			CardKey	topKey = top.Key;
			foreach (CardItem item in Core.Stock) {
				CardKey	cardKey = item.Card.Key;
				CardGO	cardGO = Board[cardKey];
				cardGO.SetGOActive(cardKey == topKey);
				cardGO.transform.position = GameBoardLayout.Stock(item.PileIdx);
			}
		}

		void RepositionFoundCards() {
			// Walks the four foundations and keeps only the last three cards of each pile active.
			// For a pile of 5, j = 2, 3 and 4 are active and j = 0 and 1 are hidden.
			for (int i = 0; i != 4; ++i) {
				var pile = Core.Foundation[(FoundIdx)i];
				for (int j = 0; j != pile.Count; ++j) {
					CardKey	cardKey = pile[(PileIdx)j].Key;
					CardGO	cardGO = Board[cardKey];
					cardGO.SetGOActive( j >= pile.Count - 3 ); // 最後から 3 枚を表示する
					cardGO.transform.position = GameBoardLayout.Found((FoundIdx)i, (PileIdx)j);
				}
			}
		}
		
		void RepositionTableauCards() {
			foreach (var item in Core.Tableau.EachItems()) {
				CardGO go = Board[item.Card];
				// Cards not on a pile base get a top shadow from the card under them.
				go.SetShowTopShadow( !CardHelper.IsOnBase(item.PileIdx) );
				go.transform.position = Layout.CalculateTableau(item.TableauIdx, item.PileIdx);
			}
		}
		
		/// <summary>
		/// Face state is reset and running position tweens are disabled first, so an unfinished
		/// tween cannot drag a card away from the snapped position set next.
		/// </summary>
		void CardReposition() {
			foreach (var card in Core.Cards) {
				var		cardGO = Board[card.Key];
				cardGO.SetFace(card.IsFaceUp());
				cardGO.DisablePosTweens();
			}
			RepositionStockCards();
			RepositionWasteCards();
			RepositionFoundCards();
			RepositionTableauCards();
		}

		public void CardAndSlotReposition() {
			// After the ceremony has started, the ceremony owns card placement. Before play starts
			// on a dealt-with-animation game, cards wait off-screen for the deal animation.
			// Otherwise they snap to their current locations. Slots are repositioned in both of
			// the latter cases.
			if (_hasPlayedCeremony) {
				return;
			}
			if (_hasStartedPlay || !CurrentDef.ShouldPlaceCardWithAnim) {
				CardReposition();
			} else {
				MoveCardsToBeforeDealPos();
			}
			Board.RepositionSlots();
		}

		/// <summary>
		/// Flips face-up tableau tops before moving anything. It then tweens cards level by level,
		/// 0.02 s apart, to get a staggered deal, and sets each top shadow only when that card
		/// arrives.
		/// </summary>
		IEnumerator MoveTableauCardToInitPos() {
			foreach (var card in Core.Tableau.EachTopCards()) {
				if (card.IsFaceUp()) {
					Board[card.Key].FaceUp();
				}
			}
			
			foreach (var item in Core.Tableau.EachItemsByLevel()) {
				var	cardGO = Board[item.Card.Key];
				MoveTween.Play(cardGO, Layout.CalculateTableau(item.TableauIdx, item.PileIdx), GameConfig.Anim.CardMoveTimeDuration, false, delegate {
					cardGO.SetShowTopShadow( !CardHelper.IsOnBase(item.PileIdx) );
				});
				yield return new UnityEngine.WaitForSeconds(0.02f);
			}
		}
		
		void MoveCardsToBeforeDealPos() {
			// The orthographic size is half the view height, so y = -size - 1 puts the cards one
			// unit below the bottom edge.
			Vector2	outPos = new Vector2(0, -MainCamera.orthographicSize - 1);
			foreach (CardGO cardGO in Board.Cards) {
				cardGO.transform.position = outPos;
			}
		}
		
		void MoveCardsToInitPos() {
			// The stock is placed at once; only the tableau gets the animated, coroutine-driven
			// deal.
			RepositionStockCards();
			
			// デッキ → 山札
			SoundPlayer.PlayNewGame();
			// 場札
			StartCoroutine( MoveTableauCardToInitPos() );
		}
		#endregion

		// MARK: ========================
		#region 画面回転

		public void BeforeScreenAspectChange(ScreenAspect aspect) {
			HUD.HUDPanel.BeforeScreenAspectChange(aspect);
		}

		protected override void OnScreenAspectChange(ScreenAspect aspect) {
			// Aspect changes outside play mode are ignored.
			if (!Application.isPlaying) {
				return;
			}
			
			// An in-progress drag is cancelled before the layout changes, so it does not continue
			// against stale positions.
			TouchEventManager.ForceCancelTouch();
			
			HUD.HUDPanel.OnScreenAspectChange(aspect);
			HUD.Camera.ResetAspect();
			// Layout is recalculated before repositioning because every position below is read
			// from it; once the Ceremony or GameEnd UI has started, cards are left where they are.
			Layout.ReCalculate( aspect, UserSettings.IsRightHand);
			if (!WasUIStarted) {
				CardAndSlotReposition();
			}
			if (Mod != null) {
				Mod.OnScreenRotated(aspect);
			}
		}

		public void ChangePlayingHand(bool isRightHand) {
			HUD.HUDPanel.ChangePlayingHand(isRightHand, true);
			// Reuses the current aspect and only flips the handedness, then repositions through
			// the same guards as a rotation.
			Layout.ReCalculate(ScreenAspectHandler.Cur, isRightHand);
			CardAndSlotReposition();
		}
		#endregion

		// MARK: ========================
		#region カードアニメーション

		void AnimMoveToStock(CardKey cardKey, CardLoc cardLoc, bool hideBelowCards) {
			CardGO	cardGO = Board[cardKey];
			cardGO.FaceDown();
			cardGO.SetShowLeftShadow(false);
			Vector3	goalPos = GameBoardLayout.Stock(cardLoc.PileIdx);
			
			if (!cardGO.IsGOActiveSelf()) {
				cardGO.transform.position = goalPos;
				if (hideBelowCards) {
					Debug.LogError("go is not active");
				}
				return;
			}
			if (hideBelowCards) {
				MoveTween.Play(cardGO, goalPos, GameConfig.Anim.CardMoveTimeDuration, true, delegate {
					DeactivateStockCardsBelowTop(cardKey);
				});
			} else {
				MoveTween.Play(cardGO, goalPos, GameConfig.Anim.CardMoveTimeDuration, true, null);
			}
		}
		void DeactivateStockCardsBelowTop(CardKey expectedTop) {
			Card	top = Core.Stock.Top();
			// If another draw or undo changed the stock top while the tween ran, nothing is
			// hidden, so cards that are now visible stay active.
			if (top == null || (CardKey)top != expectedTop) {
				return;
			}
			
			// Deactivates every index except Count - 1, the top. With 6 stock cards, indices 0 to
			// 4 are hidden.
			for (int i = 0; i != Core.Stock.Count - 1; ++i) {
				var		card = Core.Stock[(PileIdx)i];
				var		cardKey = (CardKey)card;
				CardGO	cardGO = Board[cardKey];
				cardGO.SetGOActive(false);
			}
		}
		
		/** Waste を整列
		 */
		void AnimWasteLineUp() {
			// Takes the integer value of DrawNum plus two keys from TopN, activates them face up
			// and tweens each to its current location. Only the card at index 2 carries a
			// callback; it passes that card as the expected base, which is compared with the third
			// card from the top.
			CardKey[]	cards = Core.Waste.TopN((int)DrawNum + 2);
			for (int i = 0; i != cards.Length; ++i) {
				CardKey	cardKey = cards[i];
				CardGO	cardGO = Board[cardKey];
				cardGO.FaceUpAndActivateGO();
				cardGO.SetShowTopShadow(false);
				// Left shadow only for indices 0 and 1, and never on the last key.
				cardGO.SetShowLeftShadow(i < 2 && i < cards.Length - 1);
				Vector3	goalPos = SearchPos(cardKey);
				if (i != 2) {
					MoveTween.Play(cardGO, goalPos, GameConfig.Anim.CardMoveTimeDuration, true, null);
				} else {
					MoveTween.Play(cardGO, goalPos, GameConfig.Anim.CardMoveTimeDuration, true, delegate {
						DeactivateWasteCardsBelowVisibleBase(cardKey);
					});
				}
			}
		}
		
		/// <summary>
		/// With fewer than 3 waste cards nothing is hidden. The check against the expected base
		/// skips hiding if the waste changed during the tween.
		/// </summary>
		void DeactivateWasteCardsBelowVisibleBase(CardKey expectedBase) {
			Waste	waste = Core.Waste;
			int		cnt = waste.Count;
			if (cnt < 3) {
				return;
			}
			
			Card	card = waste[(PileIdx)(cnt - 3)];
			if ((CardKey)card != expectedBase) {	// 途中で表示順が変わった
				return;
			}
			// Hides indices 0 to cnt - 4. With cnt = 7, index 4 is the base and indices 0 to 3 are
			// deactivated.
			for (int i = 0; i != cnt - 3; ++i) {
				var	w = waste[(PileIdx)i];
				var	cardKey = (CardKey)w;
				var	cardGO = Board[cardKey];
				cardGO.SetGOActive(false);
			}
		}

		void ShowLeftShadowInWaste() {
			// Snaps the shadows to the same rule AnimWasteLineUp uses. With 5 keys, indices 0 and
			// 1 get a left shadow; with a single key, none do.
			CardKey[]	cardKeys = Core.Waste.TopN((int)DrawNum + 2);
			for (int i = 0; i < cardKeys.Length; ++i) {
				CardGO card = Board[cardKeys[i]];
				bool isLeft = i >= 2 || i == cardKeys.Length - 1;
				card.SetShowLeftShadow(!isLeft);
			}
		}

		/** Foundation へ場札を移動
		 */
		void AnimMoveToFound(CardKey cardKey, FoundCardLoc to) {
			CardGO	cardGO = Board[cardKey];
			cardGO.SetGOActive(true);
			cardGO.SetShowTopShadow(false);
			
			MoveTween.Play(cardGO, GameBoardLayout.Found(to), GameConfig.Anim.CardMoveTimeDuration, true, delegate {
				DeactivateFoundCardThirdFromTop(to.FoundIdx, cardKey);
				SoundPlayer.PlayUpToFound();
			});
		}
		void DeactivateFoundCardThirdFromTop(FoundIdx foundIdx, CardKey expectedTop) {
			Pile	pile = Core.Foundation[foundIdx];
			// Piles of two or fewer have nothing to hide, and a changed top means another move
			// happened during the tween.
			if (pile.Count <= 2) {
				return;
			}
			
			Card	cardMaybeTop = pile.Top();	// 途中で Card 移動したら次はアニメしない
			if (cardMaybeTop == null || (CardKey)cardMaybeTop != expectedTop) {
				return;
			}
			// Deactivates index Count - 3. With 5 cards, index 2 is hidden and indices 3 and 4
			// stay active.
			var		card = pile[(PileIdx)(pile.Count - 3)];
			var		cardKey = card.Key;
			CardGO	cardGO = Board[cardKey];
			cardGO.SetGOActive(false);
		}
		/// <summary>
		/// Called after a card leaves a foundation. It reactivates the card at Count - 2; piles
		/// with fewer than 2 cards are skipped.
		/// </summary>
		void ActivateFoundSecondFromTop(FoundIdx foundIdx) {
			Pile	pile = Core.Foundation[foundIdx];
			if (pile.Count < 2) {
				return;
			}
			
			Card	card = pile[(PileIdx)(pile.Count - 2)];
			CardKey	cardKey = card;
			CardGO	cardGO = Board[cardKey];
			cardGO.SetGOActive(true);
		}
		
		/** TableauIdx で指定されたパイルを整列させる
		 */
		void TweenTableauLineUp(TableauIdx idx) {
			Pile	pile = Core.Tableau[idx];
			for (int i = 0; i != pile.Count; ++i) {
				Card	card = pile[(PileIdx)i];
				var		cardGO = Board[card.Key];
				Vector3	pos = TableauAligner.CalculatePos(pile, idx, (PileIdx)i);
				if (!cardGO.transform.position.Equals(pos)) {
					MoveTween.Play(cardGO, pos, GameConfig.Anim.TableauRepositionTimeDuration, false, null);
				}
			}
		}
		
		void TweenTableauToHandleOverflow(MoveResult result) {
			// とりあえず先頭のやつだけ処理する
			if (result.Moves.Empty()) {
				return;
			}
			
			CardMove		firstMove = result.Moves[0];
			TableauCardLoc	from = CardHelper.AsTableau(firstMove.From);
			TableauCardLoc	to = CardHelper.AsTableau(firstMove.To);
			if (from != null) {
				TweenTableauLineUp(from.TableauIdx);
			}
			if (to != null) {
				TweenTableauLineUp(to.TableauIdx);
			}
		}

		#endregion

		// MARK: ========================
		#region コマンド

		void Draw(DrawResult result) {
			// Every drawn card except the last is activated face up; AnimWasteLineUp then
			// activates and places the visible top of the waste.
			for (int i = 0; i != result.Moves.Length - 1; ++i) {
				var		move = result.Moves[i];
				CardGO	cardGO = Board[move.Key];
				cardGO.FaceUpAndActivateGO();
			}
			
			AnimWasteLineUp();

			// 裏面に置かれるカード
			Card	stockTop = Core.Stock.Top();
			if (stockTop != null) {
				var		cardGO = Board[stockTop.Key];
				cardGO.SetGOActive(true);
			}
			
			SoundPlayer.PlayMove();
		}
		
		/** もう一枚引く→Undo
		 */
		void UndoDraw(DrawResult result) {
			// Each card tweens back to its stock position. Only the first move asks for the cards
			// beneath to be hidden once it lands.
			for (int i = 0; i != result.Moves.Length; ++i) {
				var move = result.Moves[i];
				AnimMoveToStock(move.Key, move.From, i == 0);
			}

			AnimWasteLineUp();
			
			SoundPlayer.PlayMove();
		}
		//
		//	再配置 
		//
		void Recycle(RecycleResult result) {
			// Only the last card is activated and asked to hide the cards under it; the others
			// start from wherever they were and land stacked under it.
			int	cnt = result.Moves.Count;
			// 更新するのは最後だけ・開始位置はStockに重ねておけばいい
			for (int i = 0; i != result.Moves.Count; ++i) {
				var		card = result.Moves[i];
				bool	isLast = i == cnt - 1;
				if (isLast) {
					var		cardGO = Board[card.Key];
					cardGO.SetGOActive(true);
				}
				AnimMoveToStock(card.Key, card.To, isLast);
			}
			
			SoundPlayer.PlayRecycle();
		}
		
		void UndoRecycle(RecycleResult result) {
			// Waste cards below the integer value of DrawNum plus two top cards are placed
			// instantly and deactivated; only the top ones are animated by AnimWasteLineUp.
			int		showCnt = (int)DrawNum + 2;
			for (int i = 0; i < Core.Waste.Count - showCnt; ++i) {
				CardKey	cardKey = Core.Waste[(PileIdx)i].Key;
				CardGO	cardGO = Board[cardKey];
				cardGO.SetGOActive(false);
				cardGO.transform.position = Layout.WasteFromBottom((PileIdx)i);
			}
			
			AnimWasteLineUp();
			
			SoundPlayer.PlayRecycle();
		}

		/// <summary>
		/// Spawns amount coins under the HUD panel, 0.04 s apart, all at the same UI point
		/// converted from the world position minus a small offset. Only the first coin plays the
		/// sound, and an amount of 0 spawns nothing.
		/// </summary>
		IEnumerator CoroutineRandomCoin(Vector2 startPos, int amount) {
			Vector2 offset = new Vector2(0.02f, 0.14f);

			Transform	parent = HUD.HUDPanel.transform;
			for (int i = 0; i != amount; ++i) {
				Vector2 coinPos = GameCameras.WorldToUI(startPos - offset);

				FXRandomCoin	coin = R.InGame.InstantiateFXRandomCoin();
				Transform	t = coin.transform;
				t.SetParent(parent, false);
				t.SetPosXY(coinPos);
				if (i == 0) {
					Solitaire.SoundPlayer.PlaySE( R.InGameSound.GetCoin, 0.75f);
				}
				yield return new WaitForSeconds(0.04f);

			}
		}

		void FaceUp(FaceUpResult result) {
			// The balance is captured before RandomBonus.TryRequest, so the HUD can slide from the
			// old value to the new one when a bonus is granted; the flip plays either way.
			Money before = Wallet.Money;
			Money amount;

			if(RandomBonus.TryRequest(out amount)) {
				GameObject card = Board[result.CardKey].gameObject;
				Vector3 startPos = card.transform.position;
				StartCoroutine( CoroutineRandomCoin(startPos, (int)amount) );

				HUD.HUDPanel.PlaySlideCoin(before, Wallet.Money);
			}

			TurnOverTween.Play( Board[result.CardKey], true );
		}

		void UndoFaceUp(FaceUpResult result) {
			TurnOverTween.Play(Board[result.CardKey], false);
		}

		/// <summary>
		/// A shadow is needed only in the tableau and only above a card, not on a pile base.
		/// </summary>
		bool ShouldShowTopShadow(CardLoc loc) {
			return CardHelper.IsTableau(loc) && !CardHelper.IsOnBase(CardHelper.AsTableau(loc).PileIdx);
		}
		
		void Move(MoveResult result) {
			// Overflowing tableau piles are realigned first. The first move alone decides the
			// source handling: a waste card is revealed and the waste re-lined, and a foundation
			// card is activated with the card under it reshown.
			TweenTableauToHandleOverflow(result);
			
			CardMove	move = result.Moves[0];
			if (CardHelper.IsWaste(move.From)) {
				CardGO	cardGO = Board[move.Key];
				cardGO.FaceUp();
				cardGO.SetShowLeftShadow(false);
				cardGO.SetGOActive(true);
				AnimWasteLineUp();
			} else if (CardHelper.IsFound(move.From)) {
				CardGO	cardGO = Board[move.Key];
				cardGO.SetGOActive(true);
				ActivateFoundSecondFromTop(CardHelper.AsFound(move.From).FoundIdx);
			}
			// A foundation target animates only the first card. Any other target tweens every
			// moved card, and each closure captures its own object and shadow flag for arrival.
			if (CardHelper.IsFound(move.To)) {
				AnimMoveToFound(move.Key, CardHelper.AsFound(move.To));
			} else {
				foreach (CardMove m in result.Moves) {
					CardGO	cardGO = Board[m.Key];
					var		shouldShowTopShadow = ShouldShowTopShadow(m.To);
					MoveTween.Play(cardGO, Layout.GetPos(m.To), GameConfig.Anim.CardMoveTimeDuration, true, delegate {
						cardGO.SetShowTopShadow(shouldShowTopShadow);
					});
				}
			}
			
			SoundPlayer.PlayMove();
		}
		
		/** 指定したカードを元に戻す
		 */
		void UndoMove(MoveResult result) {
			TweenTableauToHandleOverflow(result);
			
			// done ensures exactly one of the waste, foundation or generic animations runs for the
			// undone move.
			bool	done = false;

			// Undoしたカードがどこへ行ったか
			CardMove		firstMove = result.Moves[0];
			// When the undone card had reached a foundation, the card that becomes second from the
			// top there is reactivated.
			FoundCardLoc	firstTo = CardHelper.AsFound(firstMove.To);
			if (firstTo != null) {	// FoundからUndoした時だけある
				ActivateFoundSecondFromTop(firstTo.FoundIdx);
			}
			
			// Undoしたカードがどこから来たか
			if (!done && CardHelper.IsWaste(firstMove.From)) {
				AnimWasteLineUp();
				done = true;
			}
			FoundCardLoc	firstFrom = CardHelper.AsFound(firstMove.From);	// FoundからUndoした時だけある
			if (!done && firstFrom != null) {
				AnimMoveToFound(firstMove.Key, firstFrom);
				done = true;
			}
			// The generic case sets the shadow before tweening every card back to its From
			// location.
			if (!done) {
				foreach (CardMove move in result.Moves) {
					CardGO	cardGO = Board[move.Key];
					cardGO.SetShowTopShadow(ShouldShowTopShadow(move.From));
					MoveTween.Play(cardGO, Layout.GetPos(move.From), GameConfig.Anim.CardMoveTimeDuration, true, null);
				}
			}
			
			SoundPlayer.PlayUndoMove();
		}
		
		// ========================================
		
		/** 移動（タップ）
		 */
		public bool MoveByTap(CardKey card) {
			// Returns false when there is no recommended move. No animation starts here;
			// ProcessResult plays whatever appears in the core's CommandQueue.
			MoveCommand cmd = GameTapMove.RecommendMove(this.Core, card);
			if (cmd == null) {
				return false;
			}
			//		
			// 移動先が決まった
			//		
			Core.DoCommand(cmd);
			return true;
		}

		/** 山札をめくる（タップ）
		 */
		public void DrawOrRecycle() {
			Core.DrawOrRecycle();
		}
		
		/** カードを移動（タップ）→結果に従って演出
		 */
		bool ProcessResult() {
			if (Core.CommandQueue.NotEmpty()) {
				QueueItem	item = Core.CommandQueue.Dequeue();
				TouchEventManager.ForceCancelTouch();
				CommandResult	result = item.Result;
				if (result.IsDraw() && item.IsDo) {		// 山札をめくる →
					Draw(result.AsDraw());
				} else if (result.IsDraw() && item.IsUndo) {	// 山札 →
					UndoDraw(result.AsDraw());
				} else if (result.IsRecycle() && item.IsDo) {	// 山札 →
					Recycle(result.AsRecycle());
				} else if (result.IsRecycle() && item.IsUndo) {	// 山札 →
					UndoRecycle(result.AsRecycle());
				} else if (result.IsMove() && item.IsDo) {		// カードを移動する →
					Move(result.AsMove());
				} else if (result.IsMove() && item.IsUndo) {	// カード →
					UndoMove(result.AsMove());
				} else if (result.IsFaceUp() && item.IsDo) {	// カードを表にする →
					FaceUp(result.AsFaceUp());
				} else if (result.IsFaceUp() && item.IsUndo) {	// カード →
					UndoFaceUp(result.AsFaceUp());
				} else {
					throw new Exception("Invalid Result Type");
				}
				bool	completeProcessResult = !result.IsFaceUp();
				
				if (completeProcessResult) {
					if (item.IsDo) {
						AchievementProcessor.AfterInGameProcessResult(result);
					}
					return true;
				}
			}
			return false;
		}
		
		#endregion

		#region ゲーム処理

		/// <summary>
		/// Every state is registered. Touch starts blocked, and after each state change it is
		/// unblocked only in Ready and Play.
		/// </summary>
		void RegisterFsmCallback() {
			Fsm.Regist(GameState.Setup);
			
			Fsm.Regist(GameState.Ready)
			.AddEnter(delegate(bool isFirst, object arg) {
				bool isShowTapToStart = CurrentDef.ShouldShowTapToStart;
				// Without tap-to-start, Ready moves straight to Play inside its own enter handler.
				if (isShowTapToStart) {
					HUD.ShowTapToStart();
				} else {
					Fsm.Play();
				}
			})
			.AddExit(delegate(GameState newState) {
				HUD.HideTapToStart();
				//
				//	回復から始めた場合はカード配置アニメをしない
				//
				if (newState != GameState.Pause) {
					MoveCardsToInitPos();
				}
			});
			
			Fsm.Regist(GameState.Play)
			.AddFirstEnter(delegate() {
				// Runs once. Play counts and rating checks happen only when the definition counts
				// as a new game, while attendance, achievements and the start broadcast happen on
				// every first entry.
				_hasStartedPlay = true;
				GameDef.Next.DidStartPlay = true;
				this.Timer.Start();
				if (CurrentDef.CountAsNewGame) {
					// プレイ回数をインクリメント
					StatDB.IncBaseAndRule(DrawNum, StatId.InGamePlay);
					RateGameChecker.OnGameStart();
				}
				// プレイ回数カウンタ
				AttendanceCounter.GameStartAndMeasure();
				// 実績の記録
				AchievementProcessor.AfterInGameStart();
				GameBroadcast.OnStart.CheckAndCall();
			})
			.AddUpdate(delegate {
				// Runs the hinter, the random bonus and the delayed post-result check, and resumes
				// auto-complete when the saved game was auto-completing.
				Hinter.Update();
				RandomBonus.Update();
				OnResultProcessedJustBefore();	// 遅延実行
				if (CurrentDef.WasPlayingAutoPlay) {
					Fsm.AutoComplete();
				}
			});
			
			Fsm.Regist(GameState.Pause)
			.AddEnter(delegate(bool isFirst, object arg) {
				// Freezes time scale and timer while paused. On exit the pause layer stays up when
				// heading to Stop, but time and timer always restart.
				TimeScale.Value = 0;
				this.Timer.Pause();
				
				GameStatePauseArg pauseArg = GameStatePauseArg.CastOrDefault(arg);
				if (pauseArg.ShowPanel) {
					HUD.ShowPauseLayer();
				}
			})
			.AddExit(delegate(GameState nextState) {
				if (nextState != GameState.Stop) {
					HUD.HidePauseLayer();
				}
				TimeScale.Value = 1;
				this.Timer.Resume();
			});
			
			Fsm.Regist(GameState.Stop)
			.AddEnter(delegate(bool isFirst, object arg) {
				this.Timer.Pause();
			});
			
			Fsm.Regist(GameState.AutoComplete)
			.AddFirstEnter(delegate() {
				// The sound player gets the count of cards not yet on a foundation: 52 minus those
				// already placed.
				SoundPlayer.SetUpToFoundAsAutoComplete(52 - Core.Foundation.CalNumOfCards());
				// The coroutine keeps auto-completing until the core reports failure, then
				// declares the win.
				StartCoroutine(AutoCompleteCoroutine(WinAndTransitToNext));
			});
			
			Fsm.Regist(GameState.Ceremony)
			.AddFirstEnter(delegate() {
				// Locks orientation for the ceremony; OnDisable releases it.
				ScreenOrientationLock.Lock(this);
				HUD.ShowTapToSkipCeremony();
				HUD.HideAutoCompleteLayer();
				
				// When the ceremony ends or is skipped, the mod is notified before the state
				// advances.
				StartCoroutine(CoroutineCeremony(delegate {
					if (Mod != null) {
						Mod.OnCeremonyEndOrSkip();
					}
					Fsm.Next();
				}));
			})
			.AddExit(delegate() {
				HUD.HideTapToSkipCeremony();
			});
			
			Fsm.Regist(GameState.GameEnd)
			.AddFirstEnter(delegate() {
				HUD.HUDPanel.HideWidgetsForCeremony();
				HUD.HUDPanel.HideSideBar();
				HUD.ShowResultLayer(ProducingResult);
				GameBroadcast.OnResultAppear.CheckAndCall();
			});
			
			TouchEventManager.IsBlocked.Set( GetInstanceID() );
			Fsm.AfterChanged += delegate(GameState state, GameState prevState) {
				var flag = TouchEventManager.IsBlocked;
				if (state == GameState.Ready || state == GameState.Play) {
					flag.TryRemove(GetInstanceID());
				} else {
					flag.TrySet(GetInstanceID());
				}
			};
		}

		/// <summary>
		/// Does nothing unless this frame processed a non-flip result. Otherwise it tells the
		/// hinter, wins if the core reports a win, and refreshes auto-complete with the alarm
		/// allowed.
		/// </summary>
		void OnResultProcessedJustBefore() {
			if (!_resultProcessedJustBefore) {
				return;
			}
			Hinter.OnResultProcessed();
			if (Core.IsWin()) {		// ゲームオーバー
				WinAndTransitToNext();
			}
			UpdateShowAutoComplete(true);
		}
		
		/// <summary>
		/// The user setting can veto the alarm. The prompt appears only with the alarm on and not
		/// previously declined, while the buttons swap whenever auto-complete is possible before a
		/// win.
		/// </summary>
		private void UpdateShowAutoComplete(bool alarm) {
			if (!UserSettings.IsAutoCompleteAlarmEnabled) {
				alarm = false;
			}
			if (!HasWin && Core.IsAutoCompletable()) {
				if (alarm && _canShowAutoCompleteLayer) {
					HUD.ShowAutoCompleteLayer();
				}
				HUD.HUDPanel.HideUndoAndShowAutoComplete();
			} else {
				HUD.HUDPanel.ShowUndoAndHideAutoComplete();
			}
		}
		/// <summary>
		/// Shared by a win and an abandoned game: it pops the next definition, removes the stat
		/// listener so later events are not counted, and stops the timer.
		/// </summary>
		void BeforeWinOrLose() {
			GameDef.PopNext();
			Core.RemoveEventListenerFirst<GameStatApplier>();
			
			Timer.Stop();
		}

		/// <summary>
		/// Reads the balance before paying. The three-card bonus is offered only under
		/// DrawRule.Three, and the daily multiplier comes from DailyBonus.Request.
		/// </summary>
		void ApplyResult() {
			// 収支計算
			Money			before = Wallet.Money;
			int	dailyBonusMultiplier = DailyBonus.Request();
			Money	byDaily = (Money)0;
			Money	byThreeCardBonus = DrawNum != DrawRule.Three ? (Money)0 : Economy.ThreeCardBonus;
			Money	givenThreeCardBonus;
			Wallet.GiveForWin(Economy.EarnBase, dailyBonusMultiplier, byThreeCardBonus, out byDaily, out givenThreeCardBonus);
			ProducingResult.Money = new GameMoneyResult {
				Before				= before,
				After				= Wallet.Money,
				EarnBase			= Economy.EarnBase,
				DailyBonusMultiplier	= dailyBonusMultiplier,
				EarnByDailyBonus	= byDaily,
				EarnByThreeCardBonus	= byThreeCardBonus,
			};
			// スコアを取得
			ProducingResult.Score = Core.ScoreCalculator.Result(Timer.PlayTimeInSeconds);
			// 統計
			StatDB.IncBaseAndRule(DrawNum, StatId.InGameWin);
			// Increments the streak before FillIfGreater copies it into the best streak, so the
			// current win counts toward the record.
			StatDB.IncBaseAndRule(DrawNum, StatId.InGameWinStreaks);
			
			GameRecordResult	record = default(GameRecordResult);
			{
				// 新記録
				StatDB	statDB = StatDB.Rule(DrawNum);
				statDB.FillIfGreater(StatId.InGameBestWinStreaks, StatId.InGameWinStreaks);
				statDB.Add(StatId.InGamePlayTimeWin, Timer.PlayTimeInSeconds);
				record.Score = ProducingResult.Score.TotalScore;
				record.Time = Timer.PlayTimeInSeconds;
				record.Move = Core.MoveCount;
				// Each IsBest flag is true only when that stat actually changed: score keeps the
				// greater value, while time and moves keep the lesser.
				record.IsBestScore	= statDB.SetIfGreater(StatId.InGameBestScore, record.Score);
				record.IsBestTime	= statDB.SetIfLess(StatId.InGameBestTime, record.Time);
				record.IsLeastMove	= statDB.SetIfLess(StatId.InGameLeastMoves, record.Move);
				ProducingResult.Record = record;
				ProducingResult.CeremonyToShow = CeremonyNext.GetKey(InitDeckId);
			}
		}

		void WinAndTransitToNext() {
			// A second call only logs an error, so win effects, payouts and stats apply once per
			// game.
			if (HasWin) {
				Debug.LogError("trying to win again.");
				return;
			}
			HasWin = true;
			
			// Achievement notifications are suppressed under the GameResult tag while results are
			// computed and lifted after switching to Ceremony.
			AchievementNotificationQueue.SetIgnoreAndClear("GameResult");
			BeforeWinOrLose();
			
			// Colliders go off first so no card can be moved during the results.
			Board.DeactiveAllColliders();
			// 収支, 新記録, Score数値モック
			ApplyResult();
			// 実績処理
			AchievementProcessor.AfterInGameWin(ProducingResult);
			ProducingResult.CompletedAchievements = AchievementHelper.CalCompleteCount() != 0;
			// 表示
			HUD.HUDPanel.ShowResult(ProducingResult);
			CeremonyMessageSelector.PickToPlay(ProducingResult.CeremonyToShow);
			JustAfterWin.CheckAndCall();
			GameBroadcast.OnJustWin.CheckAndCall();
			Fsm.Ceremony();
			AchievementNotificationQueue.RemoveIgnore("GameResult");
		}

		/// <summary>
		/// An unwon game also runs BeforeWinOrLose and resets the win streak. A new game resets the
		/// retry counter and asks for tap-to-start only in Done mode. A retry saves draw rule and
		/// deal without commands, so the same deal is replayed from the start, and increments the
		/// retry counter.
		/// </summary>
		public void RestartGame(GameRestartMode mode) {
			GameDef.PopNext();
			if (!HasWin) {
				BeforeWinOrLose();
				StatDB.ResetBaseAndRule(DrawNum, StatId.InGameWinStreaks);
			}
			bool isNextGame = mode != GameRestartMode.Retry;
			if (isNextGame) {		// 次のゲーム
				GameDef.Next.MustShowTapToStart = (mode == GameRestartMode.Done);
				StatDB.Total.Reset(StatId.ConsecutiveRetry);
			} else {	// 現ゲームをリトライ
				GameDef.Next.IsRetry = true;
				GameDef.Next.SavedData = new GameSavedData {
					DrawNum	= DrawNum,
					Deal	= InitDeal,
				};
				StatDB.Total.Inc(StatId.ConsecutiveRetry);
			}
			PrepareForSceneChange(false);
			SceneLoader.LoadGame();
		}
		
		#endregion

		// MARK: ========================
		#region コルーチン
		
		IEnumerator AutoCompleteCoroutine(System.Action callback) {
			// Steps are skipped while paused but the delay still runs, so the loop resumes after
			// unpausing; the callback fires once the core reports no further move.
			bool	success = true;
			while (success) {
				if (!Fsm.IsState(GameState.Pause)) {
					success = Core.DoCommandToAutoComplete();
				}
				yield return new UnityEngine.WaitForSeconds(GameConfig.Anim.AutoCompleteDelay);
			}
			callback.CheckAndCall();
		}

		IEnumerator CoroutineCeremony(System.Action callback) {
			// Waits 0.3 s and spawns the winning effect only when a UI root exists. It then waits
			// 2 s before flagging the ceremony and handing control to CeremonyManager, whose
			// routine this coroutine yields.
			yield return new UnityEngine.WaitForSeconds(0.3f);

			UIRoot root = UIRoot.cur;
			if (root != null) {
				FXWinning	fx = R.InGame.InstantiateFXWinning();
				fx.FindPanel().depth = UIConfig.InGameDepth.FXWinning;
				fx.transform.SetParent(root.transform, false);
			}

			yield return new UnityEngine.WaitForSeconds(2.0f);	// FxWinningの演出が緩やかに終了する前に、UI（特に行数減）が先に終了してしまい演出が悪くなる為
			
			_hasPlayedCeremony = true;
			if (Mod != null) {
				Mod.OnCeremonyBeforeStart();
			}
			
			GameBroadcast.OnCeremonyStart.CheckAndCall();
			yield return CeremonyManager.Start(Mod, callback);
		}
		
		#endregion

		#region 入力

		/// <summary>
		/// Confirming exit writes the save file before the app quits; declining leaves the game
		/// untouched.
		/// </summary>
		void OnClickBackKey() {
			YesNoPopup.Open()
			.SetMessage( GameText.Get("exit_message") )
			.SetYesNoTextAsDefault()
			.SetYesButton( delegate {
				TrySaveAsFile("save.dat");
				Singleton<App>.Inst.Quit();
				return;
			});
		}

		public void OnClickPauseButton() {
			// Pause is ignored during Ceremony and GameEnd.
			if (Fsm.AnyState(GameState.Ceremony, GameState.GameEnd)) {	// 表彰の目障りになる場合は出ない or 結果発表中は出ない
				return;
			}
			Fsm.TogglePause();
		}

		public void OnClickSettingsButton() {
			// Pauses without the pause panel and disables the main camera while settings are open;
			// the close callback restores both.
			Fsm.Pause(new GameStatePauseArg { ShowPanel = false });
			MainCamera.enabled = false;
			HUD.ShowSettingsPanel( delegate {
				MainCamera.enabled = true;
				Fsm.Resume();
			});
		}

		public void OnClickUndoButton() {
			// Undo works only in Play, not during the deal, pause or auto-complete.
			if (!Fsm.IsState(GameState.Play)) {
				return;
			}
			Core.UndoCommand();
		}

		public void OnClickAutoCompleteYes() {
			// Re-checks auto-completability, since the prompt may be stale by the time it is
			// answered.
			if (!Core.IsAutoCompletable()) {
				Debug.LogError("invalid AutoComplete.");
				return;
			}
			HUD.HideAutoCompleteLayer();
			Fsm.AutoComplete();
		}
		
		public void OnClickAutoCompleteNo() {
			// Declining hides the prompt and prevents it for the rest of this scene.
			_canShowAutoCompleteLayer = false;
			HUD.HideAutoCompleteLayer();
		}

		public void OnClickHintButton() {
			// Still reachable outside Play, so the state is checked here.
			if (!Fsm.IsState(GameState.Play)) {	// ボタンは隠しているがイベント有効
				return;
			}
			if (!UserSettings.IsHintEnabled) {
				HUD.ShowHintDisabled();
				return;
			}
			
			int	stepNumber;
			int	hintsIndex;
			// A found hint is animated, its step shown and its use counted; otherwise the no-hint
			// message is shown.
			var	command = Hinter.TryNext(out stepNumber, out hintsIndex);
			if (command != null) {
				Hinter.Animate(command);
				HUD.ShowHintMessage(stepNumber, hintsIndex);
				
				StatDB.Total.Inc(StatId.InGameUseHint);
			} else {
				RememberAndShowNoAvailableHint();
			}
		}
		
		public void OnClickCollectionButton() {
			// Both scene buttons save for resume before stopping and loading the other scene.
			PrepareForSceneChange(true);
			SceneLoader.LoadCollection();
		}

		public void OnClickChallenge() {
			PrepareForSceneChange(true);
			SceneLoader.LoadChallenge();
		}

		#endregion

		// MARK: ========================
		#region 初期化
		static bool _needStoreAuthOnSetup = true;

		void Awake () {
			// Takes the next game definition. Saved data comes from memory if present, otherwise
			// from the file. Resumed games take draw rule, deal and flags from the save, while new
			// games pick a deal for the user's draw rule.
			Cur = this;
			// ゲームタイプの取得
			CurrentDef = GameDef.PopNext();
			if (CurrentDef.SavedData == null) {	// 中断データがあればロード
				// メモリにバックアップされていない時はファイルから
				CurrentDef.SavedData = GameSaveAsFile.TryLoad("save.dat", true);
			}
			var savedData = CurrentDef.SavedData;
			if (savedData != null) {	// 前ゲーム終了位置から開始
				CurrentDef.DidStartPlay = savedData.DidStartedPlay;	// WasRetry でなくても SavedData が残っている場合がある
				this.InitDeal = savedData.Deal;
				this.Core = new GameCore(savedData.DrawNum);
				this._didSeeNoAvailableHint = savedData.DidSeeNoAvailableHint;
			} else {	// 新しくGameを始める場合はScoreBoardをクリアする。Retryの場合は回復に使うのでクリア出来ない
				DrawRule	drawRule = UserSettings.DrawNum;
				this.InitDeal = DealSelecter.ChooseNewDealAndApply(drawRule);
				this.Core = new GameCore(drawRule);
			}
			
			// The layout needs the HUD camera and panel; Start recalculates it before any card is
			// placed.
			Layout = new LayoutManager(this, HUD.Camera, HUD.HUDPanel);
			
			// State handlers are registered in Awake, so they exist before Start moves to Ready or
			// Play.
			RegisterFsmCallback();
		}
		
		protected override void Start () {
			base.Start();
			
			// The static flag makes store authentication run only on the first game scene per
			// process.
			if (_needStoreAuthOnSetup) {
				_needStoreAuthOnSetup = false;
				StoreAuthWithUI.AuthOnSetup();
			}
			UserStateRemote.RequestUpdateIfNeeded();

			TimeScale.Value = 1;
			
			this.InitDeckId = UserEquip.Deck;
			
			this.CeremonyManager	= new CeremonyManager(this);
			Hinter			= new GameHinter(this);
			
			// Layout is recalculated before cards and slots are populated and positioned.
			Layout.ReCalculate( ScreenAspectHandler.Cur, UserSettings.IsRightHand);
			
			DeckTheme	theme = DeckThemeDB.Get(InitDeckId);
			MainCamera.backgroundColor = theme.Get(ColorTag.GameBG);
			
			CardAtlas	cardAtlas = R.DeckLoad.CardAtlas(InitDeckId);
			Board.PopulateCards(cardAtlas, theme);		// Card.Cardは既に準備されている
			Board.PopulateSlots(cardAtlas, theme);
			
			// The deal is laid out first. Core.Load then restores saved history on top of it, and
			// the timer is restored only when the save has one.
			Deal	savedDeal = DealDBs.Find(InitDeal);
			Core.LayoutInitDeal(savedDeal.Cards);
			
			//
			//	復元
			//
			var savedData = CurrentDef.SavedData;
			if (savedData != null) {
				Core.Load(savedData);
				if (savedData.Timer != null) {
					Timer.Load(savedData.Timer);
				}
				// The restored position refreshes the auto-complete buttons without the alarm
				// prompt.
				UpdateShowAutoComplete(false);
			}
			
			// 処理結果を受取るのはCoreの設定後で
			Core.AddEventListener(new GameStatApplier());
			
			// ここまで来れば、Stockがカードで埋められている状態
			try {
				// A failing mod install is logged and does not stop the game from starting.
				InstallMod();
			} catch (Exception e) {
				Debug.LogException(e);
			}
			// 最初から正しい表示にする
			ChangeScreenAspect(ScreenAspectHandler.Cur);
			CeremonyNext.SampleAndPreloadIfNeed(InitDeckId);	// 表彰画像のプリロード
			ReadyOrPlay();
		}

		void ReadyOrPlay() {
			// Animated deals go through Ready; all others go straight to Play.
			if (CurrentDef.ShouldPlaceCardWithAnim) {
				Fsm.Ready();
			} else {
				Fsm.Play();
			}
		}

		void OnDestroy() {
			if (Cur == this) {
				Cur = null;
			}
		}

		/// <summary>
		/// Subscribes to the static aspect event and pushes the back-key handler; OnDisable undoes
		/// both and also releases the orientation lock.
		/// </summary>
		protected override void OnEnable() {
			base.OnEnable();
			
			ScreenAspectHandler.BeforeScreenAspectChange += BeforeScreenAspectChange;
			
			BackKeyBinder.Push(this, OnClickBackKey);
		}

		void OnDisable() {
			ScreenAspectHandler.BeforeScreenAspectChange -= BeforeScreenAspectChange;
			
			BackKeyBinder.Erase(this);
			ScreenOrientationLock.Unlock(this);
		}
		
		#endregion

		#region 更新

		protected override void Update() {
			base.Update();
			
			// While paused, the whole frame is skipped: timer, score, combo sound, result
			// animation and state update.
			if (!Fsm.IsState(GameState.Pause)) {	// 一時停止は別の画面に切り替わってしまう
				// ゲーム時間（プレイ中のみ）
				this.Timer.Update();
				// The score follows the play time every frame.
				Core.ScoreCalculator.Update(Timer.PlayTimeInSeconds);
				// SE:コンボ
				SoundPlayer.UpdateCombo();
				
				// カード演出
				_resultProcessedJustBefore = ProcessResult();
				
				Fsm.Update();
			}
		}

		#endregion
		
		#region 隠しMod

		/// <summary>
		/// A Volatile child is created even when the deck provides no mod; a mod is parented beside
		/// this object and installed with it.
		/// </summary>
		public void InstallMod() {
			// Volatile
			Transform	parent = new GameObject("Volatile").transform;
			parent.transform.SetParent(transform);
			
			Mod = R.DeckLoad.InGame(InitDeckId).InstantiateMod();
			if (Mod != null) {
				Mod.transform.SetParent(transform.parent, false);
				Mod.Install(this, parent);
			}
		}
		
		#endregion
		/// <summary>
		/// Shows the message every time, but counts the stat only once per game.
		/// </summary>
		public void RememberAndShowNoAvailableHint() {
			HUD.ShowHintNoAvailableHint();
			if (!_didSeeNoAvailableHint) {
				_didSeeNoAvailableHint = true;
				StatDB.Total.Inc(StatId.InGameNoAvailableHint);
			}
		}
		
		/// <summary>
		/// In Ready, the initial-game and tap-to-start flags are carried to the next definition so
		/// the deal can be shown again. Otherwise the state machine stops, which pauses the timer.
		/// </summary>
		public void PrepareForSceneChange(bool shouldSave) {
			if (shouldSave) {
				TrySaveForResume();
			}
			// カード配置直後に他画面に移動する場合、↑でタイマーが止まるので、ここでは再度初期設定する
			if (Fsm.IsState(GameState.Ready)) {
				GameDef.Next.InitialGame = CurrentDef.InitialGame;
				GameDef.Next.MustShowTapToStart = CurrentDef.MustShowTapToStart;
			} else {
				Fsm.Stop();
			}
		}

		/// <summary>
		/// Stores draw rule, deal, command history, score, timer and flags, which is enough for
		/// Awake and Start to rebuild this position.
		/// </summary>
		public GameSavedData Save() {
			GameSavedData data = new GameSavedData();
			data.DrawNum	= DrawNum;
			data.Deal	= InitDeal;
			data.Commands	= Core.History.DumpCommands();
			data.Score	= Core.ScoreCalculator.Save();
			data.Timer	= Timer.Save();
			data.DidStartedPlay	= _hasStartedPlay;
			data.DidSeeNoAvailableHint = _didSeeNoAvailableHint;
			return data;
		}

		public void TrySaveForResume() {
			// Nothing is saved before play starts or after a win; auto-complete status is kept so
			// it resumes.
			if (!_hasStartedPlay || HasWin) {
				return;
			}
			GameDef.Next.SavedData		= Save();
			GameDef.Next.WasPlayingAutoPlay	= Fsm.IsState(GameState.AutoComplete);
		}
		
		public void TrySaveAsFile(string saveFileName = "save.dat") {
			// Uses the same gates as TrySaveForResume.
			if (!_hasStartedPlay || HasWin) {
				return;
			}
			GameSaveAsFile.Save(Save(), saveFileName);
		}
		
		/// <summary>
		/// The file is written when the app goes to the background and deleted when it returns,
		/// since the running scene still holds the game.
		/// </summary>
		void OnApplicationPause(bool pauseStatus) {
			if (pauseStatus) {
				TrySaveAsFile("save.dat");
			} else {
				GameSaveAsFile.RemoveSaveFile("save.dat");
			}
		}
	}
}
