/*
 * Shows the update sprite when Check.HasUpdate is set, otherwise the coming-soon sprite, and
 * forwards clicks to OnClick, which is read at click time.
 */
using System;
using UnityEngine;
using Solitaire.ServerApi;

namespace Solitaire
{
    public class DeckCoverSmallComingSoon : MonoBehaviour
    {
        public UI2DSprite Cover;
        public Sprite SpriteComingSoon;
        public Sprite SpriteUpdate;
        public UIDragScrollView DragScrollView;
        public Action OnClick;

        void Awake()
        {
            Cover.sprite2D = Check.HasUpdate ? SpriteUpdate : SpriteComingSoon;
            NGUIHelper.SetOnClick(gameObject, () => OnClick.CheckAndCall());
        }
    }
}
