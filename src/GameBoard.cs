/*
 * Binds the scene's card and slot objects to models from the atlas, places slots and touch boxes
 * from the static board layout, and animates them off screen for the end ceremony. PopulateCards
 * and PopulateSlots set the objects up. RepositionSlots only reads GameBoardLayout, so its
 * positions are right only after that layout has been recalculated. HideCardsAndSlotsForCeremony
 * reparents cards and slots under temporary tweened parents so whole groups move together. Frame
 * smoothing switched on there is switched off by a delayed callback or on destroy.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    public class GameBoard : MonoBehaviour
    {
        /// <summary>
        /// Looked up by CardKey.Index through the indexer below, so the array order must match the
        /// key indices.
        /// </summary>
        public CardGO[] Cards;
        public SlotGO[] FoundSlots;
        public SlotGO[] TableauSlots;
        public SlotGO RecycleSlot;
        public DrawBoxTouchHandler DrawTouchBox;
        public WasteBoxTouchHandler WasteTouchBox;

        /// <summary>
        /// Serves both as the InBack overshoot of the ceremony tweens and as the delay before frame
        /// smoothing is switched off.
        /// </summary>
        const float _hideCardsAndSlotsDuration = 1.3f;
        FpsSmooth _fpsSmoothForHideCardsAndSlots;

        public CardGO this[CardKey key] => Cards[key.Index];

        private void OnDestroy()
        {
            _fpsSmoothForHideCardsAndSlots.Off();
        }

        public void PopulateCards(CardAtlas atlas, DeckTheme theme)
        {
            // Each key from CardHelper.EachKey gets a fresh model. Cards must hold an object at
            // each key's Index, or the lookup throws.
            foreach (CardKey cardKey in CardHelper.EachKey())
            {
                CardModel cardModel = atlas.NewCardModel(cardKey);
                CardGO cardGO = Cards[cardKey.Index];

                cardGO.Init(cardModel, theme);
            }
        }

        public void PopulateSlots(CardAtlas atlas, DeckTheme theme)
        {
            // The recycle slot is bound to the first stock position and sits where the stock pile
            // starts.
            SlotModel recycleModel = atlas.NewSlotModel(new StockCardLoc(PileIdx.First));
            RecycleSlot.Init(recycleModel, theme, new StockCardLoc(PileIdx.First));

            // The array position doubles as the FoundIdx, so FoundSlots must be ordered by
            // foundation index. The same holds for TableauSlots below.
            for (int foundIdx = 0; foundIdx != FoundSlots.Length; ++foundIdx)
            {
                FoundCardLoc cardLoc = new FoundCardLoc((FoundIdx)foundIdx, PileIdx.First);
                SlotModel foundModel = atlas.NewSlotModel(cardLoc);
                FoundSlots[foundIdx].Init(foundModel, theme, cardLoc);
            }

            for (int tableauIdx = 0; tableauIdx != TableauSlots.Length; ++tableauIdx)
            {
                TableauCardLoc cardLoc = new TableauCardLoc((TableauIdx)tableauIdx, PileIdx.First);
                SlotModel tableauModel = atlas.NewSlotModel(cardLoc);
                TableauSlots[tableauIdx].Init(tableauModel, theme, cardLoc);
            }
        }

        public void RepositionSlots()
        {
            for (int i = 0; i != FoundSlots.Length; ++i)
            {
                FoundSlots[i].transform.position = GameBoardLayout.FoundSlot((FoundIdx)i);
            }

            for (int i = 0; i != TableauSlots.Length; ++i)
            {
                TableauSlots[i].transform.position = GameBoardLayout.TableauSlot((TableauIdx)i);
            }

            // Touch boxes sit at z -150 and slots at z 25, on opposite sides of the card depths 0,
            // -1, -2 and so on.
            DrawTouchBox.transform.position = GameBoardLayout.DrawTouchBox;
            WasteTouchBox.transform.position = GameBoardLayout.WasteTouchBox;
            RecycleSlot.transform.position = GameBoardLayout.RecycleSlot;
        }

        private static Transform NewCeremonyTweenParent(Transform root, string name, Vector2 move)
        {
            // An empty object under the board. Children reparented to it keep their world
            // positions and then travel with it.
            var tweenParent = new GameObject(name).transform;
            tweenParent.parent = root;

            const float duration = .8f;

            // SetRelative makes the move an offset from where the parent starts, so (0, 5) lifts
            // everything five units. On completion the parent is deactivated, which hides all its
            // children at once.
            tweenParent.DOMove(move, duration).SetRelative().SetEase(Ease.InBack, _hideCardsAndSlotsDuration)
                .OnComplete(() => { tweenParent.gameObject.SetActive(false); });

            return tweenParent;
        }

        public void HideCardsAndSlotsForCeremony(GameCore core, bool hideCards)
        {
            var tweenUp = NewCeremonyTweenParent(this.transform, "CeremonyTweenUp", new Vector2(0, 5));
            // Stays on for the full hide duration and is turned off by the callback on the next
            // line.
            _fpsSmoothForHideCardsAndSlots.On();
            tweenUp.DOCallbackSlow(_hideCardsAndSlotsDuration, () => { _fpsSmoothForHideCardsAndSlots.Off(); });
            // Tall screens send every card and every slot upward together.
            if (ScreenAspectHandler.IsTall())
            {
                if (hideCards)
                {
                    foreach (CardGO card in Cards)
                    {
                        card.transform.parent = tweenUp;
                    }
                }

                foreach (SlotGO slot in EachSlotsAndRecycle())
                {
                    slot.transform.parent = tweenUp;
                }
            }
            else
            {
                var tweenLeft = NewCeremonyTweenParent(this.transform, "CeremonyTweenLeft", new Vector2(-5, 0));
                var tweenRight = NewCeremonyTweenParent(this.transform, "CeremonyTweenRight", new Vector2(5, 0));

                // Swapping makes foundations leave toward the edge they occupy. In the wide layout
                // they sit on the left for right-handed play and on the right otherwise, with
                // stock and waste on the opposite side.
                if (UserSettings.IsLeftHand)
                {
                    var tmp = tweenLeft;
                    tweenLeft = tweenRight;
                    tweenRight = tmp;
                }

                if (hideCards)
                {
                    foreach (CardGO card in Cards)
                    {
                        // The current location decides the direction. Foundation cards join the
                        // foundation slots, tableau cards go up, and any other card (stock or
                        // waste) follows the recycle slot.
                        CardLoc loc = core.GetCardLoc(card);

                        var transform = card.transform;

                        if (CardHelper.IsFound(loc))
                        {
                            transform.parent = tweenLeft;
                        }
                        else if (CardHelper.IsTableau(loc))
                        {
                            transform.parent = tweenUp;
                        }
                        else
                        {
                            transform.parent = tweenRight;
                        }
                    }
                }

                foreach (SlotGO slot in FoundSlots)
                {
                    slot.transform.parent = tweenLeft;
                }

                foreach (SlotGO slot in TableauSlots)
                {
                    slot.transform.parent = tweenUp;
                }

                RecycleSlot.transform.parent = tweenRight;
            }
        }

        /// <summary>
        /// Disables touch on every card and slot collider and hides both touch boxes. Nothing in
        /// this class turns them back on.
        /// </summary>
        public void DeactiveAllColliders()
        {
            foreach (CardGO card in Cards)
            {
                card.Collider.enabled = false;
            }

            foreach (SlotGO slot in EachSlotsAndRecycle())
            {
                slot.Collider.enabled = false;
            }

            DrawTouchBox.SetGOActive(false);
            WasteTouchBox.SetGOActive(false);
        }

        /// <summary>
        /// Yields the foundations, then the tableau slots, then the recycle slot last.
        /// </summary>
        public System.Collections.Generic.IEnumerable<SlotGO> EachSlotsAndRecycle()
        {
            foreach (SlotGO found in FoundSlots)
            {
                yield return found;
            }

            foreach (SlotGO tableau in TableauSlots)
            {
                yield return tableau;
            }

            yield return RecycleSlot;
        }
    }
}
