/*
 * Holds two achievement cells side by side and fits itself to the screen. On enable and before
 * every aspect change, it sets its widget to the fitted screen width and the aspect's row height,
 * then switches content between the tall and wide layouts.
 */
using UnityEngine;

namespace Solitaire
{
    public class AchievementRow : MonoBehaviour
    {
        public Transform TallLayout;
        public Transform WideLayout;

        public AchievementCell First;
        public AchievementCell Second;

        private void OnEnable()
        {
            this.BeforeScreenAspectChange(ScreenAspectHandler.Cur);
            ScreenAspectHandler.BeforeScreenAspectChange += this.BeforeScreenAspectChange;
        }

        private void OnDisable()
        {
            ScreenAspectHandler.BeforeScreenAspectChange -= this.BeforeScreenAspectChange;
        }

        private void BeforeScreenAspectChange(ScreenAspect aspect)
        {
            var p = this.GetComponent<UIWidget>();
            p.width = NGUIHelper.FittedScreenWidth();
            p.height = AchievementRow.GetHeightForAspect(aspect);

            this.TallLayout.MoveLayoutAndActive(this.WideLayout, aspect, true, false);
        }

        /// <summary>
        /// AchievementTab uses this same height as the wrap item size, so rows and spacing stay
        /// equal.
        /// </summary>
        public static int GetHeightForAspect(ScreenAspect aspect)
        {
            return ScreenAspectHelper.Switch(aspect, 556, 278);
        }
    }
}
