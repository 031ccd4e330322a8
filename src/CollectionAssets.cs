/*
 * Asset holding the locked cover slot sprite and the tape space sprite.
 */
using UnityEngine;

namespace Solitaire
{
    public class CollectionAssets : ScriptableObject
    {
        public Sprite SpriteCoverSpaceLocked;
        public Sprite SpriteTapeSpace;
    }
}
