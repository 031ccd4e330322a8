/*
 * Shows a row of stars filled up to a count from DailyBonus.CalTodayRequest each time the popup is
 * enabled. The close button, the touch blocker and the back key all destroy the popup's game
 * object.
 */
using UnityEngine;

namespace Solitaire
{
    public class DailyBonusPopup : MonoBehaviour
    {
        [SerializeField] public UI2DSprite CloseButton;
        [SerializeField] public UIWidget TouchBlocker;
        [SerializeField] public DailyBonusStar[] Stars;
        [SerializeField] public Sprite StarIconSprite;
        [SerializeField] public Sprite StarSlotSprite;

        void Start()
        {
            NGUIHelper.SetOnClick(CloseButton, Close);
            NGUIHelper.SetOnClick(TouchBlocker, Close);
        }

        void OnEnable()
        {
            int count = DailyBonus.CalTodayRequest();
            ShowStar(count);

            BackKeyBinder.Push(this, Close);
        }

        void OnDisable()
        {
            BackKeyBinder.Erase(this);
        }

        public void ShowStar(int count)
        {
            // Indices below count get the icon and the rest get the empty slot sprite. With five
            // stars and a count of 3, stars 0 to 2 fill. A count of zero or less fills none.
            for (int i = 0; i != Stars.Length; ++i)
            {
                if (i < count)
                {
                    Stars[i].ShowStar(StarIconSprite);
                }
                else
                {
                    Stars[i].HideStar(StarSlotSprite);
                }
            }
        }

        void Close()
        {
            Destroy(gameObject);
        }
    }
}
