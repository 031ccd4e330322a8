/*
 * Creates and repositions puzzle piece sprites for one frame laid out as a square grid of size by
 * size cells. Each piece index is placed by column and row around the grid's centre. It gets a
 * sprite cropped from the frame's puzzle texture, which is loaded on the first piece.
 */
using UnityEngine;
using System;

namespace Solitaire
{
    public class GalleryPuzzleSpawner
    {
        private static readonly Vector2 _pivot = new Vector2(0.5f, 0.5f);

        private readonly int _size;
        private readonly int _padding;
        private readonly Func<Texture2D> _frameLoader;

        private Texture2D _frame;

        public GalleryPuzzleSpawner(int size, int padding, Func<Texture2D> frameLoader)
        {
            _size = size;
            _padding = padding;
            _frameLoader = frameLoader;
        }

        public UI2DSprite Spawn(int idx, Transform parent)
        {
            var puzzle = R.Gallery.LoadPuzzle().InstantiateToParent<UI2DSprite>(parent);
            Recycle(puzzle, idx);
            return puzzle;
        }

        public void Recycle(UI2DSprite puzzle, int idx)
        {
            if (_frame == null)
            {
                _frame = _frameLoader();
            }

            puzzle.name = idx.ToString();

            // Indexes run row by row: with size 3, index 4 is column 1, row 1.
            var col = idx % _size;
            var row = idx / _size;
            // Lower rows get higher depth. For size 3, index 4 gets -300 + 3 + 1 = -296, and index
            // 0 gets -294.
            puzzle.depth = -300 + ((_size - row - 1) * _size) + col;

            var cellWidth = GalleryConst.FrameWidth / (float) _size;
            var pivotX = cellWidth * col; 

            var cellHeight = GalleryConst.FrameWidth / (float) _size;
            var pivotY = cellHeight * row; 

            var tPuzzle = puzzle.transform;
            // edge is the centre of the first cell, measured from the grid centre. For size 3 it
            // is -cellWidth, so the columns sit at -cellWidth, 0 and +cellWidth before the padding
            // shift.
            var edge = (-_size / 2f + 0.5f) * cellWidth;

            var paddingHalf = _padding / 2f;
            tPuzzle.SetLocalPosXY
                (edge + pivotX + paddingHalf, edge + pivotY - paddingHalf + 2);
                
            // The texture is read as tiles of puzzleSize pixels, each a cell width plus padding,
            // separated by PuzzleMargin, with the rows starting one margin in.
            var puzzleSize = (int)cellWidth + _padding;

            var cellStride = puzzleSize + GalleryConst.PuzzleMargin;

            var x = cellStride * col;
            var y = cellStride * row + GalleryConst.PuzzleMargin;
            var rect = new Rect(x, y, puzzleSize, puzzleSize);

            try
            {
                var sprite = Sprite.Create(_frame, rect, _pivot, 100);
                puzzle.sprite2D = sprite;
                puzzle.MakePixelPerfect();
            }
            catch (Exception e)
            {
                // If the sprite cannot be created, the failure is logged and the piece is left
                // with no sprite.
                Debug.LogException(e);
                puzzle.sprite2D = null;
            }
        }
    }
}
