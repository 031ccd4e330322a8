using System;
using UnityEngine;

namespace Solitaire 
{
	public abstract class GameMod : MonoBehaviour
	{
		/// <summary>
		/// here instead of InGameAssetHolder
		/// b/c each game mods needs different parent types and we can't subclass transform.
		/// root parent will be set manually.
		/// </summary>
		[NonSerialized]
		public Transform VolatileParent;

		public abstract DeckId Id
		{ get; }

		/// <summary>
		/// Null until Install runs. Core and _isCeremonyStart dereference it, so neither may be
		/// used earlier.
		/// </summary>
		protected GameManager GM
		{ get; private set; }

		protected GameCore Core
		{
			get { return GM.Core; }
		}

		protected abstract void DoInstall();


		private DeckBelongings _deckBelongingsCache;

		private DeckBelongings _deckBelongings
		{
			get
			{
				if (_deckBelongingsCache == null)
				{
					// Only a non-null lookup is cached. For a deck that is not owned, the lookup
					// and the error log repeat on every access.
					_deckBelongingsCache = MyDeck.FindBelongings(Id);
					if (_deckBelongingsCache == null)
					{
						Debug.LogError("playing with not owning deck: " + Id);
					}
				}
				return _deckBelongingsCache;
			}
		}

		protected bool HasEffect(string id)
		{
			// With no belongings found, every effect reports as absent instead of throwing.
			if (_deckBelongings == null)
				return false;

			return _deckBelongings.Effects.Contains(id);
		}


		public static AudioUrl NewSE(string name, DeckId deckId)
		{
			return AudioUrl.FromDeck(name, deckId, "Sound/FX");
		}

		public static void LoadSE(AudioUrl url)
		{
			SoundResourceManager.SEVolatileDeck.LoadAsync(url, false); 
		}


		protected bool _isCeremonyStart
		{ get { return GM.CeremonyManager.IsStarted; } }


		// final method
		public void Install(GameManager gm, Transform volatileParent)
		{
			// GM and VolatileParent must be set before DoInstall, because subclasses read GM, Core
			// and VolatileParent while installing.
			GM = gm;
			VolatileParent = volatileParent;
			DoInstall();
		}


		// finally we can remove all gameobject inst under volatile parent
		public virtual void OnScreenRotated(ScreenAspect aspect)
		{
			// Only children of VolatileParent are removed here. Objects parented elsewhere, such
			// as under the board, stay.
			NGUITools.DestroyChildren(VolatileParent);
		}

		public virtual void OnCeremonyBeforeStart()   // you should go stop moving stuffs. must copy volatileParent for later use as well.
		{ }

		public virtual void OnCeremonyAnimInit(GameObject inst, WinningCeremonyEffect effectDef)   // you should go stop moving stuffs. must copy volatileParent for later use as well.
		{ }

		public virtual void OnCeremonyEndOrSkip()  // kill all, remove installed gameobject
		{ }
	}
}
