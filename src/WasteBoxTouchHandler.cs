/*
 * Lets a touch on the waste box act on the waste pile's top card by forwarding the touch to that
 * card's CardTouchHandler. The handler picked at touch start stays selected until the touch ends,
 * so the moves and the release reach the same card even if the pile changes.
 */
using UnityEngine;

namespace Solitaire
{
    public class WasteBoxTouchHandler : TouchEventHandler
    {
        public GameManager GM;
        public BoxCollider2D Collider;
        private CardTouchHandler _selectedCardTouchHandler;

        private CardGO GetWasteTopCard()
        {
            Waste w = GM.Core.Waste;
            // An empty waste yields null, and touches inside the box then do nothing.
            return w.NotEmpty() ? GM.Board[w.Top()] : null;
        }

        public override void OnTouchBegan(Vector2 touchPos)
        {
            // A second touch start while a card is selected is ignored.
            if (_selectedCardTouchHandler != null) return;

            var pos = touchPos.To3(Collider.transform.position.z);
            if (!Collider.bounds.Contains(pos)) return;

            CardGO card = GetWasteTopCard();
            if (card == null) return;

            _selectedCardTouchHandler = card.GetComponent<CardTouchHandler>();
            _selectedCardTouchHandler.OnTouchBegan(touchPos);
        }

        public override void OnTouchMoved(Vector2 touchPos)
        {
            if (_selectedCardTouchHandler)
                _selectedCardTouchHandler.OnTouchMoved(touchPos);
        }

        public override void OnTouchEnded(Vector2 touchPos)
        {
            if (_selectedCardTouchHandler != null)
            {
                _selectedCardTouchHandler.OnTouchEnded(touchPos);
                _selectedCardTouchHandler = null;
            }
        }
    }
}
