/*
 * Adjusts all four absolute anchor offsets of a UIRect. Each edge has its own
 * UIAnchorAdjustValues: a Use switch plus a tall and a wide value. The offsets are applied on
 * enable and again whenever ScreenAspectHandler announces an aspect change. That announcement
 * comes before the root rescales, so the new offsets are included when the anchors are updated.
 */
using UnityEngine;

namespace Solitaire
{
    [RequireComponent(typeof(UIRect))]
    public class UIAnchorAdjustAll : MonoBehaviour
    {
        UIRect _rect;
        public UIAnchorAdjustValues Left;
        public UIAnchorAdjustValues Right;
        public UIAnchorAdjustValues Bottom;
        public UIAnchorAdjustValues Top;

        void Awake()
        {
            _rect = GetComponent<UIRect>();
        }

        void OnEnable()
        {
            ScreenAspectHandler.BeforeScreenAspectChange += OnScreenAspectChange;
            // The handler is subscribed before the immediate apply. The result is the same either
            // way, since the apply is synchronous.
            OnScreenAspectChange(ScreenAspectHandler.Cur);
        }
        void OnDisable()
        {
            ScreenAspectHandler.BeforeScreenAspectChange -= OnScreenAspectChange;
        }

        public void OnScreenAspectChange(ScreenAspect aspect)
        {
            // The implicit bool conversion makes this test the edge's Use flag.
            if (Left)
            {
                _rect.leftAnchor.absolute = Left.Get(aspect);
            }
            if (Right)
            {
                _rect.rightAnchor.absolute = Right.Get(aspect);
            }

            if (Bottom)
            {
                _rect.bottomAnchor.absolute = Bottom.Get(aspect);
            }
            if (Top)
            {
                _rect.topAnchor.absolute = Top.Get(aspect);
            }
        }
    }

    /// <summary>
    /// Settings for one anchor edge. Tall and Wide are absolute offsets, and Use decides whether
    /// the edge is touched at all.
    /// </summary>
    [System.Serializable]
    public struct UIAnchorAdjustValues
    {
        public bool Use;
        public int Tall;
        public int Wide;

        public int Get(ScreenAspect aspect)
        {
            return ScreenAspectHelper.Switch(aspect, Tall, Wide);
        }

        /// <summary>
        /// Lets callers write if (Left) instead of if (Left.Use).
        /// </summary>
        public static implicit operator bool(UIAnchorAdjustValues thiz)
        {
            return thiz.Use;
        }
    }
}
