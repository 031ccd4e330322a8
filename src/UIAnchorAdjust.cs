/*
 * Sets the absolute offsets of a UIRect's top and bottom anchors to inspector values that
 * ScreenAspectHelper.Switch picks from the tall and wide pair for the current aspect.
 */
using UnityEngine;

namespace Solitaire
{
    [RequireComponent(typeof(UIRect))]
    public class UIAnchorAdjust : MonoBehaviour
    {
        UIRect _rect;
        [SerializeField] bool _bottom;
        [SerializeField] int _bottomOnTall;
        [SerializeField] int _bottomOnWide;
        [SerializeField] bool _top;
        [SerializeField] int _topOnTall;
        [SerializeField] int _topOnWide;

        void Awake()
        {
            _rect = GetComponent<UIRect>();
        }

        void OnEnable()
        {
            // Applies the current aspect at once, because the event only fires on later changes.
            OnScreenAspectChange(ScreenAspectHandler.Cur);
            ScreenAspectHandler.BeforeScreenAspectChange += OnScreenAspectChange;
        }
        void OnDisable()
        {
            // Unsubscribing keeps a disabled component from being updated through the static
            // event.
            ScreenAspectHandler.BeforeScreenAspectChange -= OnScreenAspectChange;
        }

        public void OnScreenAspectChange(ScreenAspect aspect)
        {
            // An edge whose flag is off keeps whatever offset its anchor already had.
            if (_top)
            {
                _rect.topAnchor.absolute = ScreenAspectHelper.Switch(aspect, _topOnTall, _topOnWide);
            }
            if (_bottom)
            {
                _rect.bottomAnchor.absolute = ScreenAspectHelper.Switch(aspect, _bottomOnTall, _bottomOnWide);
            }
        }
    }
}
