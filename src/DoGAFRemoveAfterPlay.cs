/*
 * Polls a baked GAF clip each frame and destroys its GameObject as soon as the clip reports it is
 * not playing.
 */
using GAF.Core;
using UnityEngine;

namespace Solitaire
{
    public class DoGAFRemoveAfterPlay : MonoBehaviour
    {
        public GAFBakedMovieClip BakedClip;

        private void Update()
        {
            if (false == BakedClip.isPlaying())
            {
                Destroy(BakedClip.gameObject);
            }
        }
    }
}
