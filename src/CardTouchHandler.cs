/*
 * Turns touch input on a card into a drag, a tap or a drop for that card and the cards the board
 * groups with it. OnTouchBegan records the board positions of the dragged group and the finger
 * offset, OnTouchMoved eases the group toward the finger, and OnTouchEnded chooses between a tap
 * and a drop by how far the touch travelled. A drop overlap-tests the card's area, asks the game
 * core for a legal move to each card or slot hit, and carries out the nearest one; on failure the
 * cards return to their recorded positions or shake. Cancel and OnDestroy also end a drag, so the
 * smoothing switched on at the start is switched off.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    public class CardTouchHandler : TouchEventHandler
    {
        /// <summary>
        /// Static scratch buffers shared by every card handler to avoid allocating on each drop;
        /// Drop clears the lists when it finishes, so the next drop starts empty. The hit array
        /// holds at most 16 overlaps, and any further hits are not seen.
        /// </summary>
        private static readonly RaycastHit2D[] _hitsBuf = new RaycastHit2D[16];
        private static readonly List<CardGO> _cardsBuf = new List<CardGO>(4);
        private static readonly List<SlotGO> _slotsBuf = new List<SlotGO>(4);

        public CardGO Card;
        public GameManager GM;

        // Drag Info
        private bool _isDragging;
        private Vector2 _dragStartMousePos;
        private Vector2 _dragOffset;
        /// <summary>
        /// Board position of each dragged card at touch start, used both as the drag layout and as
        /// the return target; it is empty whenever no drag is in progress.
        /// </summary>
        private readonly Dictionary<CardGO, Vector3> _cardsOrgPos = new Dictionary<CardGO, Vector3>();
        /// <summary>
        /// Switched on when a drag starts and off in EndDragCommonProcedure; every path that ends a
        /// drag goes through that method, so the two calls stay paired.
        /// </summary>
        private FpsSmooth _fpsSmooth;

        // Event
        private void OnDestroy()
        {
            if (_isDragging)
                EndDragCommonProcedure();
        }

        private void EndDragCommonProcedure()
        {
            _isDragging = false;
            _fpsSmooth.Off();
        }

        // TouchHandler
        public override bool CanStartTouch()
        {
            // A card that is still in a move tween cannot be picked up.
            return !Card.IsMoving;
        }

        public override void OnTouchBegan(Vector2 touchPos)
        {
            // For an unmovable card _isDragging stays false, so the later move, end and cancel
            // calls for this touch do nothing.
            if (!GM.Core.IsMovable(Card)) return;

            _isDragging = true;
            _cardsOrgPos.Clear();

            var cardGOs = GM.GetCardGOsFrom(Card.Key);
            foreach (CardGO cardGO in cardGOs)
            {
                // Stops running position tweens so they don't fight the drag, and stores each
                // card's board position from SearchPos rather than its current transform, which
                // may be mid-animation.
                cardGO.DisablePosTweens();
                _cardsOrgPos[cardGO] = GM.SearchPos(cardGO.Key);
            }

            _dragStartMousePos = touchPos;
            // Offset from finger to card, so the card keeps its grip point instead of jumping onto
            // the touch position.
            _dragOffset = (Vector2) Card.transform.position - touchPos;
            _fpsSmooth.On();
        }

        public override void OnTouchEnded(Vector2 touchPos)
        {
            if (!_isDragging) return;

            EndDragCommonProcedure();

            var dist = Vector2.Distance(_dragStartMousePos, touchPos);
            // A movement of at most 0.2 units between press and release counts as a tap; anything
            // farther is a drop.
            var tap = (dist <= 0.2f);
            if (tap)
            {
                Tap();
            }
            else
            {
                Drop();
            }

            _cardsOrgPos.Clear();
        }

        public override void OnTouchMoved(Vector2 touchPos)
        {
            if (!_isDragging) return;

            // dragInputPos becomes the grabbed card's target shifted by its own recorded y, and
            // adding each card's recorded y back keeps the group's vertical spacing. For example,
            // with recorded y values of -1 for the grabbed card and -1.5 for the card below it,
            // and a finger target y of 2, the goals are 2 and 1.5.
            var dragInputPos = touchPos + _dragOffset;
            dragInputPos.y -= _cardsOrgPos[Card].y;
            foreach (var cardOrgPos in _cardsOrgPos)
            {
                var cardGO = cardOrgPos.Key;
                var cardOrgPosVal = cardOrgPos.Value;

                var goalPos = (Vector3)dragInputPos;
                goalPos.y += cardOrgPosVal.y;
                // z is set 100 below each card's recorded z, which keeps the cards' relative order
                // while separating them from cards left on the board.
                goalPos.z = -100f + cardOrgPosVal.z;

                var curPos = cardGO.transform.position;
                // Each frame moves a fraction of 25 × unscaled frame time of the remaining
                // distance, about 0.42 at 60 fps; Lerp clamps that fraction to 1 on frames of 0.04
                // s or longer, so the card snaps to its goal. Unscaled time keeps dragging
                // unaffected by the time scale.
                cardGO.transform.position = Vector3.Lerp(curPos, goalPos, 25f * Time.unscaledDeltaTime);
            }
        }

        ///
        /// Handler
        ///
        public override void Cancel()
        {
            if (!_isDragging) return;

            EndDragCommonProcedure();
            MoveTweenOriginalPos();
            _cardsOrgPos.Clear();
        }

        /// <summary>
        /// With tap-to-move off, a tap only returns the cards to their places; otherwise a failed
        /// automatic move shakes the cards and plays the error sound.
        /// </summary>
        private void Tap()
        {
            if (!UserSettings.IsTapToMoveToggleEnabled)
            {
                MoveTweenOriginalPos();
                return;
            }

            var success = GM.MoveByTap(Card);
            if (!success)
            {
                ShakeCards();
                GM.SoundPlayer.PlayError();
            }
        }

        private void Drop()
        {
            // A box cast with zero direction and zero distance works as an overlap test of a
            // card-sized box at the card's current position; the dragged card itself is left out
            // of the card targets.
            var length = Physics2D.BoxCastNonAlloc(Card.transform.position, GameConfig.Card.Size, 0f, Vector2.zero, _hitsBuf, 0f);
            for (var i = 0; i != length; ++i)
            {
                RaycastHit2D hit = _hitsBuf[i];
                Collider2D col = hit.collider;

                var cardGo = col.GetComponent<CardGO>();
                if (cardGo != null && cardGo != Card)
                {
                    _cardsBuf.Add(cardGo);
                }

                var slotGo = col.GetComponent<SlotGO>();
                if (slotGo != null)
                {
                    _slotsBuf.Add(slotGo);
                }
            }

            // If no hit yields a legal move, the cards tween back to their recorded positions.
            var success = DropAndMove(Card, _cardsBuf, _slotsBuf);
            if (!success)
            {
                MoveTweenOriginalPos();
            }

            _hitsBuf.Initialize();
            _cardsBuf.Clear();
            _slotsBuf.Clear();
        }

        private void ShakeCards()
        {
            // A single card on top of the waste shakes with its x movement ignored; multi-card
            // groups and other single cards shake on both axes.
            if (_cardsOrgPos.Count == 1)
            {
                foreach (CardGO cardGO in _cardsOrgPos.Keys)
                {
                    var ignoreX = GM.Core.Waste.IsTop(cardGO);
                    ShakeTween.Play(cardGO, _cardsOrgPos[cardGO], ignoreX);
                }
            }
            else
            {
                foreach (CardGO cardGO in _cardsOrgPos.Keys)
                {
                    ShakeTween.Play(cardGO, _cardsOrgPos[cardGO], false);
                }
            }
        }

        private void MoveTweenOriginalPos()
        {
            foreach (var cardOrgPos in _cardsOrgPos)
            {
                var cardGO = cardOrgPos.Key;
                var orgPos = cardOrgPos.Value;
                // 0.2 is the tween duration passed to MoveTween.
                MoveTween.Play(cardGO, orgPos, 0.2f);
            }
        }

        /// <summary>
        /// Among all hit cards and slots for which the core returns a move command, picks the one
        /// nearest the dragged card by squared distance. Cards are checked before slots and the
        /// comparison is strict, so on a tie the earlier candidate wins. Only the chosen command
        /// runs, and the method returns false when no candidate qualified.
        /// </summary>
        private bool DropAndMove(CardGO src, List<CardGO> targetCards, List<SlotGO> targetSlots)
        {
            var minDist = Mathf.Infinity;
            MoveCommand minMoveCommand = null;
            foreach (var target in targetCards)
            {
                MoveCommand mvCmd = GM.Core.GetMoveCommandForMoveTo(src, target);
                if (mvCmd == null) continue;

                var dist = (src.transform.position - target.transform.position).sqrMagnitude;
                if (minDist > dist)
                {
                    minDist = dist;
                    minMoveCommand = mvCmd;
                }
            }
            foreach (var target in targetSlots)
            {
                MoveCommand mvCmd = GM.Core.GetMoveCommandForMoveTo(src, target.CardLoc);
                if (mvCmd == null) continue;

                var dist = (src.transform.position - target.transform.position).sqrMagnitude;
                if (minDist > dist)
                {
                    minDist = dist;
                    minMoveCommand = mvCmd;
                }
            }

            if (minMoveCommand != null)
            {
                GM.Core.DoCommand(minMoveCommand);
                return true;
            }
            return false;
        }
    }
}
