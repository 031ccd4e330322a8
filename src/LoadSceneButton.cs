/*
 * When Button is clicked, loads the scene chosen in the Scene field; the handler is wired in
 * Start.
 */
using Solitaire;
using UnityEngine;

namespace Solitaire
{
    public class LoadSceneButton : MonoBehaviour
    {
        public UIWidget Button;
        public SceneKey Scene;

        void Start()
        {
            NGUIHelper.SetOnClick(Button, () => SceneLoader.LoadScene(Scene));
        }
    }
}
