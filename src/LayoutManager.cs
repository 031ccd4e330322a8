/*
 * Runs a layout pass: it sizes the world camera for the screen aspect, then recalculates HUD
 * sizes, board bounds and board layout in that order, each reading the one before. It also maps a
 * card location to its world position using the current state from GameCore.
 */
using UnityEngine;
using System;

namespace Solitaire
{
    public class LayoutManager
    {
        /// <summary>
        /// Width the tall layout is sized to; a tall camera shows exactly this many world units
        /// across.
        /// </summary>
        private const float _designB313Height = 7.5f;
        private const int _wideCameraScaleMaxLoopCount = 4;
        private const float _designTableauOppositeInterval = 10.5f;
        private const float _safetyPaddingX = 0.5f;
        private const float _designMinimumHeight = 3f;
        private const float _wideCameraScaleRoughEqualDistance = 0.0001f;

        private readonly GameManager _gm;
        private readonly Camera _uiCamera;
        private readonly HUDPanel _hudPanel;

        public LayoutManager(GameManager gm, Camera uiCamera, HUDPanel hudPanel)
        {
            _gm = gm;
            _uiCamera = uiCamera;
            _hudPanel = hudPanel;
        }

        private GameCore _core => _gm.Core;

        private Camera _mainCamera => _gm.MainCamera;

        public void ReCalculate(ScreenAspect aspect, bool isRightHand)
        {
            // Order matters: HUD sizes depend on the camera size, the bounds depend on HUD sizes,
            // and the layout depends on the bounds.
            CameraSizeAdjust(aspect);

            HUDLayout.ReCalculate(_hudPanel, _uiCamera, _mainCamera);
            GameBoardBound.ReCalculate(_mainCamera, aspect, isRightHand);
            GameBoardLayout.ReCalculate(_mainCamera, aspect, isRightHand);
        }

        private void CameraSizeAdjust(ScreenAspect aspect)
        {
            float heightWidthRatio = Screen.height / (float)Screen.width;

            if (ScreenAspectHelper.IsTall(aspect))
            {
                // For example, 1080 by 2340 gives a ratio of 2.1667 and a size of 8.125, which is
                // a half width of 3.75.
                float height = _designB313Height * heightWidthRatio / 2f;
                _mainCamera.orthographicSize = height;
            }
            else
            {
                // The side bar's world width depends on the camera size, which in turn depends on
                // that width. The loop therefore repeats up to four times, stopping once the size
                // changes by less than 0.0001.
                for (int i = 0; i < _wideCameraScaleMaxLoopCount; ++i)
                {
                    float sideBarWorldWidth = HUDLayout.JustCalculateSideBarWorldWidth(_hudPanel, _uiCamera, _mainCamera);
                    float totalWidthAsDesign = _designTableauOppositeInterval + sideBarWorldWidth + _safetyPaddingX;
                    // Fits the tableau span plus the side bar and padding across the screen, never
                    // below size 3. For example, a ratio of 0.4615 with a side bar of 1.5 gives a
                    // total of 12.5 and a size of 2.88, which is raised to 3.
                    float height = Mathf.Max(_designMinimumHeight, (totalWidthAsDesign * heightWidthRatio / 2));
                    if (_mainCamera.orthographicSize.RoughEquals(height, _wideCameraScaleRoughEqualDistance))
                    {
                        break;
                    }

                    _mainCamera.orthographicSize = height;
                    _mainCamera.ResetAspect();
                }
            }

            _mainCamera.ResetAspect();
        }

        public Vector3 GetPos(CardLoc loc)
        {
            // Positions depend on current game state: waste cards depend on the waste count, and
            // tableau cards on their whole column.
            if (CardHelper.IsStock(loc))
            {
                return GameBoardLayout.Stock(CardHelper.AsStock(loc).PileIdx);
            }
            if (CardHelper.IsWaste(loc))
            {
                return WasteFromBottom(CardHelper.AsWaste(loc).PileIdx);
            }
            if (CardHelper.IsFound(loc))
            {
                return GameBoardLayout.Found(CardHelper.AsFound(loc));
            }
            if (CardHelper.IsTableau(loc))
            {
                return CalculateTableau(CardHelper.AsTableau(loc));
            }
            // Any location that is none of the four kinds throws.
            throw new Exception("Invalid CardLcc");
        }

        public Vector3 CalculateTableau(TableauCardLoc tableauLoc)
        {
            return TableauAligner.CalculatePos(_core.Tableau[(TableauIdx)tableauLoc], tableauLoc);
        }

        public Vector3 CalculateTableau(TableauIdx tableauIdx, PileIdx pileIdx)
        {
            return TableauAligner.CalculatePos(_core.Tableau[tableauIdx], tableauIdx, pileIdx);
        }

        public Vector3 WasteFromBottom(PileIdx pileIdx)
        {
            return GameBoardLayout.WasteFromBottom(_core.Waste.Count, pileIdx);
        }
    }
}
