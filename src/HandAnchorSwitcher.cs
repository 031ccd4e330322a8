/*
 * Mirrors a UI rectangle's horizontal anchors for left-handed play and restores them for
 * right-handed play. The anchor values captured at construction are treated as the right-handed
 * layout.
 */
namespace Solitaire
{
    public class HandAnchorSwitcher
    {
        readonly UIRect _rect;

        readonly int _leftAnchorAbsolute;
        readonly int _rightAnchorAbsolute;
        readonly float _leftAnchorRelative;
        readonly float _rightAnchorRelative;

        bool _wasRightHand = true;

        public HandAnchorSwitcher(UIRect rect)
        {
            _rect = rect;

            _leftAnchorAbsolute = _rect.leftAnchor.absolute;
            _leftAnchorRelative = _rect.leftAnchor.relative;
            _rightAnchorAbsolute = _rect.rightAnchor.absolute;
            _rightAnchorRelative = _rect.rightAnchor.relative;
        }

        public void SetAnchor(bool isRightHand, bool resetAndUpdateAnchor)
        {
            // Calling with an unchanged hand does nothing, and that includes skipping the anchor
            // reset.
            if (isRightHand == _wasRightHand)
            {
                return;
            }

            _wasRightHand = isRightHand;

            if (_wasRightHand)
            {
                _rect.leftAnchor.relative = _leftAnchorRelative;
                _rect.leftAnchor.absolute = _leftAnchorAbsolute;
                _rect.rightAnchor.relative = _rightAnchorRelative;
                _rect.rightAnchor.absolute = _rightAnchorAbsolute;
            }
            else
            {
                // Each side takes the opposite side's anchor, with relative 0 turned into 1, any
                // other relative into 0, and absolute negated. For example, left (1, -200) and
                // right (1, -10) become left (0, 10) and right (0, 200).
                _rect.leftAnchor.relative = _rightAnchorRelative == 0 ? 1 : 0;
                _rect.leftAnchor.absolute = -_rightAnchorAbsolute;
                _rect.rightAnchor.relative = _leftAnchorRelative == 0 ? 1 : 0;
                _rect.rightAnchor.absolute = -_leftAnchorAbsolute;
            }

            if (resetAndUpdateAnchor)
            {
                _rect.ResetAndUpdateAnchors();
            }
        }
    }
}
