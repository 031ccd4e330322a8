/*
 * Configures an NGUI UIRoot to a constrained, height-fitting scale and sizes its manual resolution
 * from the screen ratio. In a tall aspect the height is 1334 units; otherwise the width is. Each
 * frame it polls the screen size. On a change it fires BeforeScreenAspectChange, rescales, updates
 * all anchors, records the size, fires AfterScreenAspectChange, and then marks the handler dirty.
 */
using UnityEngine;

namespace Solitaire
{
    [RequireComponent(typeof(UIRoot))]
    public class UIRootLayout : MonoBehaviour
    {
        UIRoot _root;

        int _oldScreenWidth;
        int _oldScreenHeight;

        void Awake()
        {
            // Anchors are not updated here; the first Update sees a size different from the zeroed
            // fields and updates them.
            Init(updateAnchor: false);
        }

        void Init(bool updateAnchor)
        {
            _root = GetComponent<UIRoot>();
            _root.scalingStyle = UIRoot.Scaling.Constrained;
            _root.fitWidth = false;
            _root.fitHeight = true;
            JustAdjustAspect(ScreenAspectHandler.Cur, updateAnchor);
        }

        void Update()
        {
            // The width is still 0 until the first AdjustAspect, so the first detection is flagged
            // as forced. It must be read before AdjustAspectIfDirty stores the new size.
            bool forceDirty = _oldScreenWidth == 0;
            if (AdjustAspectIfDirty())
            {
                ScreenAspectHandler.SetScreenAspectDirty(forceDirty);
            }
        }

        bool AdjustAspectIfDirty()
        {
            if (Screen.width == _oldScreenWidth && Screen.height == _oldScreenHeight)
            {
                return false;
            }
            AdjustAspect(ScreenAspectHandler.Cur);
            return true;
        }

        void JustAdjustAspect(ScreenAspect aspect, bool updateAnchor)
        {
            bool tall = ScreenAspectHelper.IsTall(aspect);
            // For example, 1080x1920 in tall gives ratio 1.777…, a width of 750 and a height of
            // 1334; 1920x1080 in wide gives ratio 0.5625, a width of 1334 and a height of 750.
            float ratio = (float)Screen.height / Screen.width;
            if (tall)
            {
                _root.manualWidth = (int)(1334f / ratio);
                _root.manualHeight = 1334;
            }
            else
            {
                _root.manualWidth = 1334;
                _root.manualHeight = (int)(1334f * ratio);
            }
            _root.UpdateScale(false);
            if (updateAnchor)
            {
                _root.UpdateAllAnchors();
            }
        }

        void AdjustAspect(ScreenAspect aspect)
        {
            // Listeners run before the anchor update below, so offsets they set are applied in the
            // same pass.
            ScreenAspectHandler.BeforeScreenAspectChange.CheckAndCall(aspect);
            JustAdjustAspect(aspect, updateAnchor: true);
            // Recording the size after rescaling makes later frames return early until the screen
            // size changes again.
            _oldScreenWidth = Screen.width;
            _oldScreenHeight = Screen.height;

            ScreenAspectHandler.AfterScreenAspectChange.CheckAndCall(aspect);
        }
    }
}
