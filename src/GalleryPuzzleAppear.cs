/*
 * Plays a timed effect sequence as soon as the object starts. It turns on a series of child effect
 * objects, plays the piece sound, and then destroys its own object. The waits add up to about 1.82
 * seconds from start to destruction.
 */
using System.Collections;
using UnityEngine;

namespace Solitaire
{
    public class GalleryPuzzleAppear : MonoBehaviour
    {
        public GameObject Bling;
        public GameObject PingL;
        public GameObject PingR;
        public GameObject Bling1_1;
        public GameObject Bling1_2;
        public GameObject Bling2_1;
        public GameObject Bling2_2;

        private void Start()
        {
            StartCoroutine(Play());
        }

        private IEnumerator Play()
        {
            yield return new WaitForSeconds(2f / 56);

            Bling.SetActive(true);

            yield return new WaitForSeconds(9f / 28);

            // The sound plays about 0.36 seconds in, after the first two waits.
            SoundPlayer.PlaySE(R.Gallery.SEPiece, 0.45f);
            yield return new WaitForSeconds(8f / 28);

            PingL.SetActive(true);
            PingR.SetActive(true);
            yield return new WaitForSeconds(12f / 28);

            Bling1_1.SetActive(true);
            Bling1_2.SetActive(true);
            yield return new WaitForSeconds(0.25f);

            Bling2_1.SetActive(true);
            Bling2_2.SetActive(true);
            yield return new WaitForSeconds(0.5f);

            Destroy(gameObject);
        }
    }
}
