/*
 * Shows one group of GameObjects and hides the other, according to whether
 * ScreenAspectHelper.IsTall reports the aspect as tall. The switch runs on enable and on each
 * BeforeScreenAspectChange while enabled.
 */
using UnityEngine;

namespace Solitaire
{
    public class UISwitcher : MonoBehaviour
    {
        public GameObject[] GOsForTall;
        public GameObject[] GOsForWide;

        void OnEnable()
        {
            // Switches immediately so the groups match the current aspect before any change event
            // arrives.
            Switch(ScreenAspectHandler.Cur);
            ScreenAspectHandler.BeforeScreenAspectChange += Switch;
        }
        void OnDisable()
        {
            ScreenAspectHandler.BeforeScreenAspectChange -= Switch;
        }

        public void Switch(ScreenAspect aspect)
        {
            // If an object is listed in both arrays, the second loop wins: it ends inactive for
            // tall and active otherwise.
            if (ScreenAspectHelper.IsTall(aspect))
            {
                foreach (var go in GOsForTall)
                {
                    // Empty or destroyed entries in the arrays are skipped.
                    if (go)
                    {
                        go.SetActive(true);
                    }
                }
                foreach (var go in GOsForWide)
                {
                    if (go)
                    {
                        go.SetActive(false);
                    }
                }
            }
            else
            {
                // Any aspect that IsTall rejects is treated as wide here.
                foreach (var go in GOsForTall)
                {
                    if (go)
                    {
                        go.SetActive(false);
                    }
                }
                foreach (var go in GOsForWide)
                {
                    if (go)
                    {
                        go.SetActive(true);
                    }
                }
            }
        }
    }
}
