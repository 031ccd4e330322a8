/*
 * At random intervals, spawns either an alien or a satellite clip that drifts across at depth 26
 * inside a spinning pivot. Each spawn starts on a circle of radius 10 at a random angle. It moves
 * in a straight line over 16 seconds to a point roughly opposite, and then the pivot and its clip
 * are destroyed.
 */
using System.Collections;
using DG.Tweening;
using GAF.Core;
using UnityEngine;

namespace Solitaire
{
    public class FXDeckSpaceZeroGSpawner : MonoBehaviour
    {
        GAFBakedMovieClip _prefabAlien;
        GAFBakedMovieClip _prefabSatellite;
        readonly MinMaxApproximatedGaussianDist _periodZeroG =
            new MinMaxApproximatedGaussianDist(60, 1000, 0, 1000);

        void Awake()
        {
            var deck = R.DeckCache.Load(DeckId.Space);

            _prefabAlien = deck
                .LoadGAF("ani_15space-fx-alien_baked").GetComponent<GAFBakedMovieClip>();
            _prefabSatellite = deck
                .LoadGAF("ani_15space-fx-satellite_baked").GetComponent<GAFBakedMovieClip>();

            StartCoroutine(CoroutineSpawnZeroG());
        }

        IEnumerator CoroutineSpawnZeroG()
        {
            while (true)
            {
                // Each Next() value is the number of seconds to wait before the next spawn
                // attempt.
                yield return new WaitForSeconds(_periodZeroG.Next());

                // A true result skips this attempt and waits again.
                if (Sample.FlipACoin(0.2f)) { continue; }

                bool useAlien = Sample.FlipACoin();
                var prefab = useAlien ? _prefabAlien : _prefabSatellite;

                var inst = prefab.Instantiate(); // A prefab
                var tInst = inst.transform;
                tInst.SetLocalScale(1.5f);

                var pivot = new GameObject("AlienZeroGPivot").transform;
                pivot.SetLocalPosZ(26); // big enough, off-screen

                tInst.SetParent(pivot, false);
                // Because of the offset, the pivot's spin makes the clip circle a point 0.21 above
                // it rather than spin in place.
                tInst.SetLocalPosY(-0.21f);
                DOTweenHelper.DOLocalRotateForever(pivot, 4);

                // random starting angle
                float start = Random.Range(0f, 360f);
                // end angle is opposite to the start, +-45
                float endMin = start + 180 - 45;
                float endMax = endMin + 90;
                // For example, a start of 30° gives an end between 165° and 255°, so the path runs
                // through the middle instead of along the edge.
                float end = Random.Range(endMin, endMax);

                Vector2 startDir = UnityHelper.DegTo2(start);
                Vector2 endDir = UnityHelper.DegTo2(end);

                pivot.SetLocalPosXY(startDir * 10);
                DOTweenHelper.DOLocalMoveXY(pivot, endDir * 10, 16).SetEaseLinear();

                // The delay matches the 16-second move, so the object is destroyed as it arrives.
                Object.Destroy(pivot.gameObject, 16);
            }
        }
    }
}
