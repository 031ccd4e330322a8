/*
 * Title bar with a close button; a click, or a direct call to OnClickClose, invokes
 * ClickCloseCallack, which the owner assigns.
 */
using UnityEngine;

namespace Solitaire
{
    public class TopBar : MonoBehaviour
    {
        public UILabel Title;
        public UIWidget CloseButton;

        public System.Action ClickCloseCallack;

        void Start()
        {
            NGUIHelper.SetOnClick(CloseButton, OnClickClose);
        }
        public void OnClickClose()
        {
            ClickCloseCallack.CheckAndCall();
        }
    }
}
