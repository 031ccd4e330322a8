/*
 * Each Start coroutine plays one ceremony. It takes the next key for the game's initial deck,
 * updates the sampling, reservation and discovery stores, clears the board and HUD, creates the
 * player that matches the key's type and waits on its Play. The done callback is cleared after it
 * is invoked, so a skip and a normal finish do not both find a stored callback to run. The
 * existing remarks require the board to have finished preparing before Start is called.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Solitaire
{
	/// <remarks>
	/// 보드가 preparing 이후에 Start()를 호출해 주어야 함.
	/// 여기선 blocking loop 없이 동작하도록 구현함.
	/// </remarks>
	public class CeremonyManager
	{
		readonly GameManager _gm;
		
		GameBoard _board => _gm.Board;
		HUDManager _hud => _gm.HUD;

		ICeremonyPlayer _player;
		Action _doneCallback;
		
		public bool IsStarted;
		
		public CeremonyManager(GameManager gm)
		{
			_gm = gm;
		}

		/// <summary>
		/// False until Start has created a player.
		/// </summary>
		public bool IsTweenedForResult => _player == null ? false : _player.IsTweenedForResult;
		
		void CleanBoardAndHUD(bool hideCards)
		{
			_board.HideCardsAndSlotsForCeremony(_gm.Core, hideCards);
			_hud.HUDPanel.HideWidgetsForCeremony();
		}

		ICeremonyPlayer MakePlayer(CeremonyType which)
		{
			switch (which)
			{
			case CeremonyType.Card: return new CardCeremonyPlayer(_gm);
			case CeremonyType.Obj: return new ObjectCeremonyPlayer(_gm);
			case CeremonyType.Anim: return new AnimCeremonyPlayer(_gm);
			default:
				Debug.LogError("unhandled case : " + which);
				// An unknown type logs an error and falls back to the card player.
				return new CardCeremonyPlayer(_gm);
			}
		}
		
		public IEnumerator Start(GameMod mod, Action callback)
		{
			IsStarted = true;
			
			_doneCallback = callback;

			var ceremonyToPlay = CeremonyNext.GetKey(_gm.InitDeckId);

			CeremonyNext.SetNeedSample();
			CeremonyReserved.Erase(ceremonyToPlay);
			CeremonyDiscovery.SetNotNew(ceremonyToPlay);

			// Cards are hidden for every type except card ceremonies.
			CleanBoardAndHUD(!ceremonyToPlay.IsCard);

			_player = MakePlayer(ceremonyToPlay.Type);
			yield return _player.Play(ceremonyToPlay, mod, ScreenAspectHandler.Cur);
			
			InvokeDoneCallback();
		}

		public bool TrySkip()
		{
			// Returns false only before Start has made a player; after that it always tweens to
			// the result and returns true.
			if (_player == null) return false;
			
			_player.TweenForResult();
			InvokeDoneCallback();
			return true;
		}

		void InvokeDoneCallback()
		{
			_doneCallback.CheckAndCall();
			_doneCallback = null;
		}
	}
}
