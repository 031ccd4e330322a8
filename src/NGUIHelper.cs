/*
 * Factory, event and layout helpers for NGUI. New, NewPanel and NewLabel create GameObjects on the
 * UI layer with the requested component, optionally parented while keeping local placement. The
 * click helpers either append to or replace the UIEventListener click delegate. The reparenting
 * helpers move a rect and retarget any edge anchored to the old parent, then force anchors to
 * recalculate. MoveLayoutAndActive uses them to move contents between a tall and a wide layout
 * tree and keeps active only the one that matches the aspect.
 */
using UnityEngine;
using DG.Tweening;

namespace Solitaire
{
    public static class NGUIHelper
    {
        /// <summary>
        /// Returns a width on a 1334-unit reference scale: 1334 for wide screens, otherwise scaled
        /// by aspect. For example, 1080x1920 gives 1080*1334/1920 = 750.375, truncated to 750. The
        /// multiplication is done in int before the float cast.
        /// </summary>
        public static int FittedScreenWidth()
        {
            if (ScreenAspectHandler.IsWide())
                return 1334;

            return (int)((float)(Screen.width * 1334) / Screen.height);
        }

        /// <summary>
        /// Does the same on the other axis: 1334 for tall screens, otherwise height*1334/width, so
        /// 1920x1080 gives 750.
        /// </summary>
        public static int FittedScreenHeight()
        {
            if (ScreenAspectHandler.IsTall())
                return 1334;

            return (int)((float)(Screen.height * 1334) / Screen.width);
        }

        public static T New<T>(string name)
            where T : UIRect
        {
            var go = new GameObject(name);
            go.SetLayerMaskToUI();
            return go.AddComponent<T>();
        }

        public static T New<T>(string name, Transform parent)
            where T : UIRect
        {
            var w = New<T>(name);
            w.transform.SetParent(parent, false);
            return w;
        }

        public static UIWidget New(string name)
        {
            return New<UIWidget>(name);
        }

        public static UIWidget New(string name, Transform parent)
        {
            return New<UIWidget>(name, parent);
        }

        public static UIPanel NewPanel(string name, Transform parent, int depth)
        {
            var go = new GameObject(name);
            go.layer = LayerMask.NameToLayer("UI");
            var panel = go.AddComponent<UIPanel>();
            panel.transform.SetParent(parent, false);
            panel.depth = depth;
            return panel;
        }

        public static UILabel NewLabel(string name, Transform parent)
        {
            var label = New<UILabel>(name, parent);
            label.trueTypeFont = R.Global.LoadFont();
            return label;
        }

        /// <summary>
        /// Turning the object off and on runs the disable and enable callbacks of its components.
        /// </summary>
        public static void ReAnchorByActive(GameObject go)
        {
            go.SetActive(false);
            go.SetActive(true);
        }

        /// <summary>
        /// Appends to the click delegate, so earlier handlers still fire; SetOnClick below replaces
        /// them instead. The clicked-object argument is ignored and the call goes through
        /// CheckAndCall.
        /// </summary>
        public static void AddOnClick(GameObject go, System.Action callback)
        {
            UIEventListener.Get(go).onClick += x => callback.CheckAndCall();
        }

        public static void AddOnClick(this UIWidget thiz, System.Action callback)
        {
            AddOnClick(thiz.gameObject, callback);
        }

        public static void AddOnClick(this UIPanel thiz, System.Action callback)
        {
            AddOnClick(thiz.gameObject, callback);
        }

        public static void AddOnChange(this UIToggle thiz, System.Action callback)
        {
            // Unlike the click helpers, this invokes the callback directly rather than through
            // CheckAndCall.
            thiz.onChange.Add(new EventDelegate(() => callback()));
        }

        public static void SetOnClick(this GameObject go, System.Action callback)
        {
            UIEventListener.Get(go).onClick = x => callback.CheckAndCall();
        }

        public static void SetOnClick(this UIRect thiz, System.Action callback)
        {
            SetOnClick(thiz.gameObject, callback);
        }

        public static void DontPlaySound(this UIWidget thiz)
        {
            UIEventListener.Get(thiz.gameObject).shouldPlaySound = false;
        }

        public static DG.Tweening.Tweener TweenDownAsHeight(this UIWidget widget, float duration)
        {
            // SetRelative makes the value an offset from the start position, so a widget 100 high
            // moves down 100 units. The size is read when the tween is created.
            return widget.transform.DOLocalMoveY(-widget.height, duration).SetRelative();
        }

        public static DG.Tweening.Tweener TweenRightAsWidth(this UIWidget widget, float duration)
        {
            return widget.transform.DOLocalMoveX(widget.width, duration).SetRelative();
        }

        public static DG.Tweening.Tweener TweenLeftAsWidth(this UIWidget widget, float duration)
        {
            return widget.transform.DOLocalMoveX(-widget.width, duration).SetRelative();
        }

        /// <summary>
        /// Retargets the anchor only if it points at orgParent. Unset anchors and anchors on other
        /// targets are left alone and return false.
        /// </summary>
        static bool ChangeTargetIsMatch(this UIRect.AnchorPoint thiz, Transform orgTarget, Transform newTarget)
        {
            if (thiz.target == null || thiz.target != orgTarget)
                return false;

            thiz.target = newTarget;
            return true;
        }

        /// <summary>
        /// Always reparents, but skips anchor work for rects that cannot be anchored. All four edge
        /// checks run, because each call sits on the right of the |= operator. If any edge changed
        /// target, the anchor state is reset so NGUI recalculates it.
        /// </summary>
        static void ChangeParentAndReanchor(UIRect r, Transform orgParent, Transform newParent, bool updateAnchor)
        {
            r.transform.SetParent(newParent, false);

            if (!r.canBeAnchored)
                return;

            bool replaced = false;
            {
                replaced |= ChangeTargetIsMatch(r.leftAnchor, orgParent, newParent);
                replaced |= ChangeTargetIsMatch(r.rightAnchor, orgParent, newParent);
                replaced |= ChangeTargetIsMatch(r.bottomAnchor, orgParent, newParent);
                replaced |= ChangeTargetIsMatch(r.topAnchor, orgParent, newParent);
            }

            // force re-anchor
            if (replaced)
            {
                r.ResetAnchors();
                r.ResetIsAnchorUpdated();

                if (updateAnchor)
                    r.UpdateAnchors();
            }
        }

        public static void SetParentAndAnchorTargetThenReanchor(this UIRect thiz, Transform parentAndTarget, bool updateAnchor = false)
        {
            // All four anchors point at the target before the move. The three-argument call then
            // uses the rect's current parent as the old parent, so re-anchoring fires only if that
            // parent equals the target.
            thiz.SetAnchorTarget(parentAndTarget);
            ChangeParentAndReanchor(thiz, parentAndTarget, updateAnchor);
        }

        public static void ChangeParentAndReanchor(this UIRect thiz, Transform newParent, bool updateAnchor = false)
        {
            ChangeParentAndReanchor(thiz, thiz.transform.parent, newParent, updateAnchor);
        }

        static void MoveAndAnchorAllChildren(Transform orgParent, Transform newParent, bool updateAnchor)
        {
            // Copies the children into an array first, because reparenting while enumerating
            // orgParent would change the list being walked. Children without a UIRect are just
            // moved.
            var i = 0;
            var orgChildren = new Transform[orgParent.childCount];
            foreach (Transform child in orgParent)
                orgChildren[i++] = child;

            foreach (var orgChild in orgChildren)
            {
                var rect = orgChild.FindRect();
                if (rect == null)
                {
                    // rect not found, give up peacefully
                    orgChild.SetParent(newParent, false);
                    continue;
                }

                // replaced the parent and update anchor and anchor target
                ChangeParentAndReanchor(rect, orgParent, newParent, updateAnchor);
            }
        }

        static void MoveLayout(Transform orgParent, Transform newParent, bool updateAnchor)
        {
            // Enumerating orgParent directly works here because only grandchildren move. Each
            // child is paired with the same-named direct child of newParent, and unmatched
            // children are skipped.
            foreach (Transform orgChild in orgParent)
            {
                var newChild = newParent.Find(orgChild.name);
                if (newChild == null)
                    continue;

                MoveAndAnchorAllChildren(orgChild, newChild, updateAnchor);
            }
        }

        public static void MoveLayoutAndActive(this Transform tall, Transform wide, ScreenAspect aspect,
                                               bool skipIfAlreadyActive = false, bool updateAnchor = false)
        {
            var isTall = ScreenAspectHelper.IsTall(aspect);

            var goTall = tall.gameObject;
            var goWide = wide.gameObject;

            // Leaves both trees untouched when the layout for this aspect is already active.
            if (skipIfAlreadyActive)
            {
                if (isTall && goTall.activeSelf)
                    return;

                if (!isTall && goWide.activeSelf)
                    return;
            }

            // Activates the target layout before its contents arrive and deactivates the other
            // only after the move.
            if (isTall)
                goTall.SetActive(true);
            else
                goWide.SetActive(true);

            // The source is the layout that does not match the aspect: a wide aspect moves from
            // tall to wide, and a tall aspect moves from wide to tall.
            var orgParent = !ScreenAspectHelper.IsTall(aspect) ? tall : wide;
            var curParent = !ScreenAspectHelper.IsTall(aspect) ? wide : tall;

            var w = orgParent.FindWidget();
            if (w != null)
            {
                if (updateAnchor)
                    w.ResetAndUpdateAnchors();
            }

            MoveLayout(orgParent, curParent, updateAnchor);

            if (isTall)
                goWide.SetActive(false);
            else
                goTall.SetActive(false);
        }

    }
}
