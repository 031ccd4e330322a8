/*
 * Shows the result screen's achievement button with a rotating icon. Tapping it sets
 * MustShowTapToStart on GameDef.Next and loads the challenge scene. The icon's tweens are killed
 * when the object is disabled.
 */
using UnityEngine;
using DG.Tweening;

namespace Solitaire
{
    public class ResultAchievementUnlock : MonoBehaviour
    {
        [SerializeField] public UIWidget Button;
        [SerializeField] public UI2DSprite Icon;

        void Start()
        {
            NGUIHelper.AddOnClick(Button, OnClickButton);

            Tween();
        }

        void OnDisable()
        {
            Icon.transform.DOKill(false);
        }

        void Tween()
        {
            DOTweenCustom.ClickMeRotate(Icon.transform, -8f);
        }

        void OnClickButton()
        {
            GameDef.Next.MustShowTapToStart = true;
            SceneLoader.LoadChallenge();
        }
    }
}
