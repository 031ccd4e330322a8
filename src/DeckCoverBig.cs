/*
 * Shows one large deck cover: the deck art, in sepia with tape when the deck isn't owned, or a
 * coming-soon cover when no deck is set. SetDeckToShow must run before Show, because it sets
 * DeckToShow and IsOwned, which Show and ShowBling read.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Solitaire.ServerApi;

namespace Solitaire
{
	public class DeckCoverBig : MonoBehaviour
	{
		public UI2DSprite Cover;
		public GameObject Flash;
		public UI2DSprite Tape;

		[NonSerialized]
		public DeckCoverBig LeftCover;
		[NonSerialized]
		public DeckCoverBig RightCover;

		public DeckCoverFlowEventListener CoverFlowEventListner;

		public DeckId DeckToShow { get; private set; }
		public bool IsOwned { get; private set; }

		bool _didShow;

		public void SetDeckToShow(DeckId deckId)
		{
			DeckToShow = deckId;
			if (DeckToShow != DeckId.Invalid)
			{
				IsOwned = MyDeck.HasDeck(DeckToShow);
			}
			else
			{
				IsOwned = false;
			}
		}
		public void Show()
		{
			if (DeckToShow != DeckId.Invalid)
			{
				ShowDeck();
			}
			else
			{
				ShowComingSoon();
			}
		}
		void ShowDeck()
		{
			// Loads only once. A later SetDeckToShow followed by Show keeps the first sprite and
			// material.
			if (_didShow) return;
			_didShow = true;
			Cover.sprite2D = R.DeckLoad.UI(DeckToShow).LoadCoverBig();
			Cover.material = IsOwned ? null : R.Materials.LoadSepia();
			if (Tape != null)
			{
				Tape.SetGOActive(!IsOwned);
			}
		}
		void ShowComingSoon()
		{
			Cover.sprite2D = R.DeckUI.LoadComingSoonCoverBig(Check.HasUpdate);
		}

		/// <summary>
		/// Runs only for owned decks and doesn't restart a flash that is already active. The flash
		/// scales in after 0.5 s, then pulses to 1.1 over 2 s, starting after a 1 s delay, for as
		/// long as it is shown.
		/// </summary>
		public void ShowBling()
		{
			if (Flash == null) return;
			if (!IsOwned) return;
			if (Flash.activeSelf) return;
			Flash.SetActive(true);

			var tr = Flash.transform;
			DOTweenCustom.AppearScale(tr, 0.5f).SetDelay(0.5f);
			DOTweenHelper.SetEaseInOutFlashForever(tr.DOScale(1.1f, 2)).SetDelay(1f);
		}
		public void HideBling()
		{
			if (Flash == null) return;
			// Kills the flash tweens without completing them, then hides it.
			Flash.transform.DOKill(false);
			Flash.SetActive(false);
		}
	}
}
