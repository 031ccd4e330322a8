/*
 * Extension helpers for NGUI: component lookups on components and GameObjects, UI-layer
 * assignment, corner-based sizes, colour and size setters, and anchor wiring. The anchor helpers
 * either point all four edges at one target or set a single edge at relative 0 or 1, and
 * AttachAndFill combines reparenting with edge anchors. The scroll-view helpers clear momentum and
 * snap the panel so its clip region starts at the parent's top edge;
 * SetScrollToTopAndStopDragMomentum runs both, momentum first.
 */
using UnityEngine;

namespace Solitaire
{
    public static class NGUIExtensionMethods
    {
        /// <summary>
        /// Cached UI layer index, with -1 meaning not looked up yet. LayerMask.NameToLayer also
        /// returns -1 for an unknown name, so in that case the lookup repeats on every call.
        /// </summary>
        static int _layerUI = -1;

        public static UIRect FindRect(this Component thiz) { return thiz.GetComponent<UIRect>(); }
        public static UIWidget FindWidget(this Component thiz) { return thiz.GetComponent<UIWidget>(); }
        public static UIPanel FindPanel(this Component thiz) { return thiz.GetComponent<UIPanel>(); }
        public static UILabel FindLabel(this Component thiz) { return thiz.GetComponent<UILabel>(); }

        public static UIRect FindRect(this GameObject thiz) { return thiz.GetComponent<UIRect>(); }
        public static UIWidget FindWidget(this GameObject thiz) { return thiz.GetComponent<UIWidget>(); }
        public static UIPanel FindPanel(this GameObject thiz) { return thiz.GetComponent<UIPanel>(); }
        public static UILabel FindLabel(this GameObject thiz) { return thiz.GetComponent<UILabel>(); }

        public static void SetLayerMaskToUI(this GameObject thiz)
        {
            if (_layerUI == -1)
                _layerUI = LayerMask.NameToLayer("UI");

            thiz.layer = _layerUI;
        }

        /// <summary>
        /// The corner arrays run bottom-left, top-left, top-right, bottom-right. Index 3 minus
        /// index 0 on x gives the width, and index 1 minus index 0 on y gives the height.
        /// </summary>
        public static float GetLocalWidthByCorner(this UIRect thiz) { return thiz.localCorners[3].x - thiz.localCorners[0].x; }
        public static float GetWorldWidthByCorner(this UIRect thiz) { return thiz.worldCorners[3].x - thiz.worldCorners[0].x; }
        public static float GetLocalHeightByCorner(this UIRect thiz) { return thiz.localCorners[1].y - thiz.localCorners[0].y; }
        public static float GetWorldHeightByCorner(this UIRect thiz) { return thiz.worldCorners[1].y - thiz.worldCorners[0].y; }


        public static void SetAnchorTarget(this UIRect thiz, Transform target)
        {
            thiz.leftAnchor.target = target;
            thiz.rightAnchor.target = target;
            thiz.topAnchor.target = target;
            thiz.bottomAnchor.target = target;
        }

        /// <summary>
        /// Relative is the fraction along the target's span where the edge attaches. 0 pins it to
        /// the left or bottom side and 1 to the right or top side, which are the only values the
        /// wrappers below pass.
        /// </summary>
        public static void Set(this UIRect.AnchorPoint thiz, Component target, float relative)
        {
            thiz.target = target.transform;
            thiz.relative = relative;
        }

        public static void SetLeft(this UIRect.AnchorPoint thiz, Component target)
        {
            thiz.Set(target, 0);
        }

        public static void SetRight(this UIRect.AnchorPoint thiz, Component target)
        {
            thiz.Set(target, 1);
        }

        public static void SetBottom(this UIRect.AnchorPoint thiz, Component target)
        {
            thiz.Set(target, 0);
        }

        public static void SetTop(this UIRect.AnchorPoint thiz, Component target)
        {
            thiz.Set(target, 1);
        }

        /// <summary>
        /// Anchors left and bottom at -offset and right and top at +offset, so offset 10 makes the
        /// rect extend 10 units past the parent on every side, and a negative offset insets it.
        /// Resetting and updating at once applies the new size immediately.
        /// </summary>
        public static void AttachAndFill(this UIRect thiz, Transform parent, int offset = 0)
        {
            thiz.transform.SetParent(parent, false);
            thiz.SetAnchor(parent.gameObject, -offset, -offset, +offset, +offset);
            thiz.ResetAndUpdateAnchors();
        }

        public static void SetSize(this UIWidget thiz, int width, int height)
        {
            thiz.width = width;
            thiz.height = height;
        }

        public static void SetRGB(this UIWidget thiz, Color color)
        {
            // Copies the widget's current alpha into the colour so only its RGB changes.
            color.a = thiz.alpha;
            thiz.color = color;
        }

        public static void StopDragMomentum(this UIScrollView thiz)
        {
            thiz.DisableSpring();
            thiz.SetCurrentMomentum(Vector2.zero, false);
        }

        public static void SetScrollToTop(this UIScrollView thiz, bool resetAndUpdateAnchors = false, float offset = 0)
        {
            var panel = thiz.FindPanel();
            // Refreshes anchors first when requested, so the sides read below match the current
            // layout.
            if (resetAndUpdateAnchors)
                panel.ResetAndUpdateAnchors();

            var parent = panel.transform.parent;
            // GetSides gives left, top, right and bottom edge points in the parent's space, so
            // index 1 is the top edge.
            var sides = panel.GetSides(parent);
            var topSide = sides[1].y;
            panel.transform.SetLocalPosY(topSide + offset);

            var clipRegion = panel.baseClipRegion;
            var clipOffset = panel.clipOffset;
            // baseClipRegion.w is the clip height, and shifting down by half of it puts the
            // region's top at the panel origin. For example, height 800 with offset 0 gives -400.
            // The extra -offset cancels the +offset added to the panel position, so the clip top
            // stays on the parent's top edge.
            clipOffset.y = -clipRegion.w / 2 - offset;
            panel.clipOffset = clipOffset;

            // With the base centre at zero, the clip position depends only on the clip offset set
            // above.
            clipRegion.x = 0;
            clipRegion.y = 0;
            panel.baseClipRegion = clipRegion;
        }

        public static void SetScrollToTopAndStopDragMomentum(this UIScrollView thiz, bool resetAndUpdateAnchors = false, float offset = 0)
        {
            thiz.StopDragMomentum();
            thiz.SetScrollToTop(resetAndUpdateAnchors, offset);
        }

        public static void TryFill(this UILabel thiz, string text, bool format = false)
        {
            // text is a local copy, so the in-place replacement changes only what the label
            // receives, not the caller's string.
            if (format)
                TextFormatter.InplaceReplace(ref text); // format produce additional garbage

            thiz.text = text;
        }
    }
}
