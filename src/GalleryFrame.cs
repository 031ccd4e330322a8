/*
 * Shows one gallery frame as a grid of owned puzzle pieces, or as the full image once the frame is
 * complete. Piece sprites are pooled: HideAll moves every shown piece to a queue, and Show(idx,
 * anim) takes from that queue before spawning new ones. GalleryPuzzleSpawner places and crops each
 * piece. Show(key) must run before Show(idx, anim), because it creates the spawner for the frame's
 * grid size. Textures are cached per frame key for the life of the component, and frame-rate
 * smoothing is switched on while a piece's appear animation runs.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;

namespace Solitaire
{
    public class GalleryFrame : MonoBehaviour
    {
        public Transform PuzzleRoot;
        public UI2DSprite Full;

        /// <summary>
        /// _showing holds the active pieces, and _available holds the hidden ones waiting to be
        /// reused.
        /// </summary>
        private readonly List<UI2DSprite> _showing = new List<UI2DSprite>(25);
        private readonly Queue<UI2DSprite> _available = new Queue<UI2DSprite>(25);
        /// <summary>
        /// Textures are cached per frame key, so returning to a frame reuses its textures.
        /// </summary>
        private readonly Dictionary<GalleryFrameKey, Texture2D> _texPuzzles = new Dictionary<GalleryFrameKey, Texture2D>(1);
        private readonly Dictionary<GalleryFrameKey, Texture2D> _texFulls   = new Dictionary<GalleryFrameKey, Texture2D>(1);

        private GalleryFrameKey _showingFrame;
        private GalleryPuzzleSpawner _spawner;

        private FpsSmooth _fpsSmooth;

        private void OnDisable()
        {
            _fpsSmooth.Off();
        }

        private Texture2D LoadPuzzles(GalleryFrameKey key, int size)
        {
            Texture2D cached;
            if (_texPuzzles.TryGetValue(key, out cached))
            {
                return cached;
            }

            var loaded = R.Gallery.LoadPuzzles(key, size);
            _texPuzzles[key] = loaded;
            return loaded;
        }

        private Texture2D LoadFull(GalleryFrameKey key)
        {
            Texture2D cached;
            if (_texFulls.TryGetValue(key, out cached))
            {
                return cached;
            }

            var loaded = R.Gallery.LoadFrame(key);
            _texFulls[key] = loaded;
            return loaded;
        }

        public void Show(GalleryFrameKey key)
        {
            HideAll();
            _showingFrame = key;

            var size = GalleryHelper.GetSizeForIdx(key.Idx);
            var padding = GalleryHelper.GetPaddingForIdx(key.Idx);
            // The spawner calls the loader only on first use, so a completed frame, which places
            // no piece, never loads its puzzle texture.
            _spawner = new GalleryPuzzleSpawner
                (size, padding, () => LoadPuzzles(key, size));

            // A completed frame shows only the full image; otherwise each owned piece is placed
            // without animation.
            if (MyGallery.IsCompleted(key))
            {
                JustShowFull();
            }
            else
            {
                var owned = MyGallery.Find(key);
                if (owned != null)
                {
                    foreach (var idx in owned.EachOwn())
                    {
                        Show(idx, /* anim */ false);
                    }
                }
            }
        }

        public void Show(int idx, bool anim)
        {
            UI2DSprite puzzle;
            // A new piece is spawned only when the pool is empty. A pooled piece is reactivated
            // and re-cropped for the new index.
            if (_available.Empty())
            {
                puzzle = _spawner.Spawn(idx, PuzzleRoot);
            }
            else
            {
                puzzle = _available.Dequeue();
                puzzle.SetGOActive(true);
                _spawner.Recycle(puzzle, idx);
            }

            if (anim)
            {
                // The coroutine runs on the piece, so deactivating the piece in HideAll stops the
                // animation part way.
                puzzle.StartCoroutine(PlayAppear(puzzle));
            }

            _showing.Add(puzzle);
        }

        private void JustShowFull()
        {
            var texture = LoadFull(_showingFrame);

            // Uses the whole texture as a FrameWidth square with a centred pivot, at 100 pixels
            // per unit.
            var rect = new Rect(0, 0, GalleryConst.FrameWidth, GalleryConst.FrameWidth);
            var pivot = new Vector2(0.5f, 0.5f);
            Full.sprite2D = Sprite.Create(texture, rect, pivot, 100);
            Full.SetGOActive(true);
        }

        private void HideAll()
        {
            Full.SetGOActive(false);
            foreach (var puzzle in _showing)
            {
                puzzle.SetGOActive(false);
                // Scale and tweens are reset because an interrupted appear animation can leave the
                // piece scaled or mid-tween.
                puzzle.transform.SetLocalScale1();
                puzzle.transform.DOKill();

                // Removes children such as a glow that an interrupted PlayAppear left parented to
                // the piece.
                if (puzzle.transform.childCount != 0)
                {
                    NGUITools.DestroyChildren(puzzle.transform);
                }

                _available.Enqueue(puzzle);
            }

            _showing.Clear();
            // An appear coroutine stopped by deactivation never reaches its own Off, so smoothing
            // is switched off here.
            _fpsSmooth.Off();
        }

        private IEnumerator PlayAppear(UI2DSprite puzzle)
        {
            _fpsSmooth.On();

            var tPuzzle = puzzle.transform;

            tPuzzle.SetLocalScale0();

            const float k = 500f / 3f;
            // The appear effect is scaled to the piece width: a width of 500/3 gives scale 1, and
            // a width of 100 gives 0.6.
            var appearScale = puzzle.width / k;

            {
                var appear = R.Gallery.InstantiatePuzzle_Appear().transform;
                appear.SetParent(transform, false);
                appear.position = tPuzzle.position;
                appear.SetLocalScale(appearScale);

                yield return new WaitForSeconds(8f / 28);
            }

            const int fullDepth = 110;
            var orgDepth = puzzle.depth;
            // The piece is drawn at depth 110 while it grows to 1.2, so it sits above its
            // neighbours. Its own depth is restored when it has shrunk back to 1.
            puzzle.depth = fullDepth;

            tPuzzle.DOScale(1.2f, 10f / 28);

            {
                var glow = R.Gallery.InstantiatePuzzle_Glow();
                {
                var tGlow = glow.transform;
                tGlow.SetParent(tPuzzle, false);
                tGlow.SetLocalScale(appearScale);

                yield return new WaitForSeconds(10f / 28);
                }

                const float shrinkDuration = 1f / 7f;
                tPuzzle.DOScale1(shrinkDuration)
                    .OnComplete(() => puzzle.depth = orgDepth);

                const float fadeOutDuration = 6f / 28;

                // The glow fades out and is destroyed after the same duration.
                glow.DOFadeOut(fadeOutDuration);
                yield return new WaitForSeconds(fadeOutDuration);

                Destroy(glow.gameObject);
            }

            _fpsSmooth.Off();
        }
    }
}
