using System;
using UnityEngine;

namespace Solitaire
{
	public class DeckStoryPopup : ScreenAspectHandler
	{
		public UIWidget BG;

		public DeckStoryContainer ContainerTall;
		public DeckStoryContainer ContainerWide;

		private DeckItemKey _showingItem;

		private void Awake()
		{
			BG.SetOnClick(new Action(this.Close));
		}

		public void Close()
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}

		public void Show(DeckItemKey itemToShow)
		{
			this._showingItem = itemToShow;
			bool flag = ScreenAspectHandler.IsTall();
			ContainerTall.SetGOActive(flag);
			ContainerWide.SetGOActive(!flag);
			if (flag)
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
			bool flag = aspect.IsTall();
			ContainerTall.SetGOActive(flag);
			ContainerWide.SetGOActive(!flag);
			if (this._showingItem.IsValid)
			{
				this.Show(this._showingItem);
			}
		}
	}
}
