using UnityEngine;

namespace Solitaire
{
    public class InGameYesNoPanel : MonoBehaviour
    {
        public UILabel Message;
        public UILabel YesLabel;
        public UIWidget YesButton;
        public UILabel NoLabel;
        public UIWidget NoButton;

        void Awake()
        {
            // Keeps game touches blocked while this panel exists.
            gameObject.AddComponent<GameTouchAutoBlock>();
        }

        void OnEnable()
        {
            //back key is to cancel this panel, so should do nothing actually.
            BackKeyBinder.PushDoNothing(this);
        }

        void OnDisable()
        {
            // Pairs with the push in OnEnable so the back key binding only lasts while the panel
            // is shown.
            BackKeyBinder.Erase(this);
        }

    }
}
