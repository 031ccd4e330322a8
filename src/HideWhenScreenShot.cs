/*
 * Marks an object to hide during screenshots; ScreenShotUtil calls Hide and later Show. With
 * HideByScale the object is collapsed to zero scale and stays active, so its scripts keep running;
 * otherwise it is deactivated.
 */
using UnityEngine;

namespace Solitaire
{
    public class HideWhenScreenShot : MonoBehaviour
    {
        public bool HideByScale;

        public void Show()
        {
            if (HideByScale)
            {
                transform.SetLocalScale1();
            }
            else
            {
                gameObject.SetActive(true);
            }
        }

        public void Hide()
        {
            if (HideByScale)
            {
                transform.SetLocalScale0();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
