/*
 * Plays the visual hint for a Command. A draw shows a face-down ghost card sliding from stock to
 * waste, and a recycle shows an effect on the recycle slot. A move shows a ghost copy of each
 * moving card sliding to the target. Every spawned object is tracked in _lastAnims so
 * StopAllAnimation can remove hints that are still on screen.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    public class GameHintAnimator
    {
        readonly Transform _parent;
        readonly DeckId _deckId;
        /// <summary>
        /// Only one recycle effect is kept; a new recycle hint destroys the previous one.
        /// </summary>
        GameObject _lastFXRecycle;
        readonly List<GameObject> _lastAnims = new List<GameObject>();

        public GameHintAnimator(Transform parent, DeckId deckId)
        {
            _parent = parent;
            _deckId = deckId;
        }

        void AddCardMoveHintAnimation(CardKey cardKey, Vector2 startPos, Vector2 endPos, int zLevel = 0)
        {
            // Every ghost is shifted by -25 on z so it is layered apart from the board cards.
            zLevel += -25;
            // An invalid key, which draw hints use, still needs a real card to instantiate; that
            // card is shown face down, so its face never appears.
            var card = cardKey.IsValid ? cardKey : new CardKey(CardRank.A, CardSuit.C);
            var atlas = R.DeckLoad.CardAtlas(_deckId);
            var deckTheme = DeckThemeDB.Get(_deckId);
            var cardGo = R.InGame.InstantiateCard(card, atlas, deckTheme);
            if (!cardKey.IsValid)
                cardGo.FaceDown();
            else
            {
                cardGo.FaceUp();
                cardGo.SetShowTopShadow(true);
            }

            var t = cardGo.transform;
            t.parent = _parent;
            t.position = startPos;
            t.SetPosZ(zLevel);

            var endPos3 = endPos.To3(zLevel);

            // A 0.5 s slide is followed by a 0.5 s fade and then destruction, so each hint removes
            // itself even without StopAllAnimation.
            MoveTween.Play(cardGo, endPos3, 0.5f, true, () =>
            {
                cardGo.FadeOut(0.5f, () => { Object.Destroy(cardGo.gameObject, 0.5f); });
            });

            var fx = R.InGame.InstantiateFXHintMove();
            // Parenting the effect to the card makes it follow the slide and be destroyed along
            // with the card.
            fx.transform.SetParent(t, false);
            fx.transform.SetLocalPosZ(1);

            _lastAnims.Add(cardGo.gameObject);
        }

        public void Animate(GameManager gm, Command command)
        {
            if (command.IsDraw())
            {
                var stockBase = GameBoardLayout.StockBase;
                var wasteTop = GameBoardLayout.WasteTop;
                AddCardMoveHintAnimation(CardKey.Invalid, stockBase, wasteTop);
            }
            else if (command.IsRecycle())
            {
                if (_lastFXRecycle != null)
                    Object.Destroy(_lastFXRecycle);

                var fx = R.InGame.InstantiateFXHintRecycle();

                var recycleSlotTransform = gm.Board.RecycleSlot.transform;
                fx.transform.SetParent(recycleSlotTransform, false);
                _lastFXRecycle = fx;
                _lastAnims.Add(fx);
            }
            else if (command.IsMove())
            {
                var gc = gm.Core;
                var layout = gm.Layout;
                var move = command.AsMove().Move;
                // Offsets within a moving stack are measured from the PileIdx of the moved card.
                var fromCardPileIdx = gc.GetCardLoc(move.Key).PileIdx;
                var endPos = layout.GetPos(move.To);

                // Each card from move.Key upward gets its own ghost. Example: the next card up has
                // off 1, so it ends 0.53 lower than the target at z level -26 after the shift.
                var keys = gc.GetCardKeysFrom(move.Key);
                for (var i = 0; i != keys.Length; i++)
                {
                    var key = keys[i];
                    var loc = gc.GetCardLoc(key);
                    var startPos = layout.GetPos(loc);
                    var pileIdx = loc.PileIdx;

                    var off = (int) pileIdx - (int) fromCardPileIdx;
                    var endPos2 = endPos;
                    endPos2.y += (off)*-0.53f;
                    AddCardMoveHintAnimation(key, startPos, endPos2, -off);
                }
            }
            else
            {
                Debug.LogError("command not handled.");
            }
        }

        public void StopAllAnimation()
        {
            foreach (var last in _lastAnims)
            {
                if (last != null)
                    Object.Destroy(last);
            }

            _lastAnims.Clear();
        }
    }
}
