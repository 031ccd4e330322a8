/*
 * Shows a deck item's story in a tall or a wide container chosen from the screen aspect. When the
 * aspect changes, it swaps containers and, if the stored item is valid, shows that item again.
 */
using System;
using UnityEngine;

namespace Solitaire
{
	public class DeckStoryPopup : ScreenAspectHandler
	{
		public UIWidget BG;

		public DeckStoryContainer ContainerTall;
		public DeckStoryContainer ContainerWide;

		/// <summary>
		/// This is the last item shown, and it is replayed on aspect changes.
		/// </summary>
		private DeckItemKey _showingItem;

		private void Awake()
		{
			BG.SetOnClick(this.Close);
		}

		public void Close()
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}

		public void Show(DeckItemKey itemToShow)
		{
			this._showingItem = itemToShow;
			bool isTall = ScreenAspectHandler.IsTall();
			ContainerTall.SetGOActive(isTall);
			ContainerWide.SetGOActive(!isTall);
			if (isTall)
			{
				ContainerTall.Show(this._showingItem);
			}
			else
			{
				ContainerWide.Show(this._showingItem);
			}
		}

		protected override void OnScreenAspectChange(ScreenAspect aspect)
		{
			bool isTall = aspect.IsTall();
			ContainerTall.SetGOActive(isTall);
			ContainerWide.SetGOActive(!isTall);
			if (this._showingItem.IsValid)
			{
				this.Show(this._showingItem);
			}
		}
	}
}
