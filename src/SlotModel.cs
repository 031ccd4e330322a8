/*
 * Holds the sprites for one card slot; CardAtlas.NewSlotModel fills each field.
 */
using UnityEngine;

namespace Solitaire
{
    public class SlotModel
    {
        public Sprite BG;
        public Sprite Shadow;
        public Sprite Highlight;

        public Sprite Symbol;
        public Sprite SymbolShadow;
    }
}
