/*
 * Spawns aliens at random times along the bottom, left and right board edges and tracks them so
 * they can be sent away together. Init must supply the parent before the first spawn. A win stops
 * spawning and dismisses every tracked alien.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GAF.Core;
using GAFInternal.Core;
using DG.Tweening;

namespace Solitaire
{
    // 宇宙宇宙人
    public class FXDeckSpaceAlienSpawner : MonoBehaviour
    {
        GAFBakedMovieClip _prefab;
        Transform _volatileParent;

        readonly int[] _posWeight = { 10, 1, 1 };
        readonly int[] _numWeight = { 80, 4, 1, 1 };

        /// <summary>
        /// Destroyed aliens stay in the list until HideAllSides clears it, which is why that loop
        /// checks for null.
        /// </summary>
        List<FXDeckSpaceAlien> _alienOnSides = new List<FXDeckSpaceAlien>(16);

        readonly MinMaxApproximatedGaussianDist _periodSide = new MinMaxApproximatedGaussianDist(18, 85, 0.5f, 60);

        void Awake()
        {
            var deck = R.DeckCache.Load(DeckId.Space);
            _prefab = deck.LoadGAF("ani_15space-fx-alien_baked").GetComponent<GAFBakedMovieClip>();

            StartCoroutine(CoroutineSpawnSide());

            GameBroadcast.OnJustWin += OnJustWin;
        }

        void OnDestroy()
        {
            GameBroadcast.OnJustWin -= OnJustWin;
        }

        public void Init(Transform volatileParent)
        {
            _volatileParent = volatileParent;
        }

        IEnumerator CoroutineSpawnSide()
        {
            while (true)
            {
                float delay = _periodSide.Next();
                yield return new WaitForSeconds(delay);

                // Adding 1 turns the zero-based pick from the four weights into a count of 1 to 4,
                // with weight 80 of 86 on a single alien.
                int count = Sample.Weighted(_numWeight) + 1;
                for(int i = 0; i != count; ++i)
                {
                    SpawnSide();
                }
            }
        }

        void SpawnSide()
        {
            var clip = _prefab.Instantiate();
            {
                int dirIndex = Sample.Weighted(_posWeight);
                Vector2 pos = Vector2.zero;
                int angle = 0;
                // Case 0 (weight 10) puts it on the bottom edge at angle 0. Cases 1 and 2 (weight
                // 1 each) use the left or right edge in the lower half of the board, rotated -90
                // or 90.
                switch (dirIndex)
                {
                    case 0:
                        pos.x = Random.Range(GameBoardBound.Left + 1, GameBoardBound.Right - 1);
                        pos.y = GameBoardBound.Bottom;
                        angle = 0;
                        break;
                    case 1:
                        pos.x = GameBoardBound.Left;
                        pos.y = Random.Range(GameBoardBound.Bottom + 0.6f, GameBoardBound.CenterY - 0.2f);
                        angle = -90;
                        break;
                    case 2:
                        pos.x = GameBoardBound.Right;
                        pos.y = Random.Range(GameBoardBound.Bottom + 0.6f, GameBoardBound.CenterY - 0.2f);
                        angle = 90;
                        break;
                }


                var t = clip.transform;
                t.SetParent(_volatileParent, false);
                t.localPosition = pos.To3(29);
                t.SetAngle(angle);
                float scale = Random.Range(1f, 1.2f);
                t.SetLocalScale(scale);

                // On an active object AddComponent runs the alien's Awake at once, and Awake reads
                // the rotation and position, so both must be set before this line.
                var comp = clip.gameObject.AddComponent<FXDeckSpaceAlien>();
                _alienOnSides.Add(comp);
            }
        }

        public void HideAllSides()
        {
            foreach (var alien in _alienOnSides)
            {
                // Passing false skips the escape animation and sound, but the alien still tweens
                // away and is destroyed.
                if (alien != null) alien.EscapeAndDestroy(false);
            }
            _alienOnSides.Clear();
        }

        void OnJustWin()
        {
            // Stops the spawn loop first so no new alien appears after the list is cleared.
            StopAllCoroutines();
            HideAllSides();
        }
    }
}
