/*
 * Derives world positions for tableau columns, foundations, stock, waste and touch boxes from
 * GameBoardBound. The tall layout puts foundations and stock above the tableau; the wide layout
 * puts them beside it. ReCalculate must run after GameBoardBound is recalculated. The lookup
 * methods then read the cached bases and add a z depth from the pile index.
 */
using UnityEngine;

namespace Solitaire
{
    public static class GameBoardLayout
    {
        private const float _designW = 7.5f;
        private const float _wasteInterval = 0.4f;
        /// <summary>
        /// Horizontal and vertical spacing between neighbouring piles, in world units.
        /// </summary>
        private const float _cardIntervalH = 1.05f;
        private const float _cardIntervalV = 1.44f;
        private const float _tableauXOffset = 0.02f;
        private const float _slotZ = 25f;
        private const float _drawBoxZ = -150f;

        public static float TableauFirstX { get; private set; }
        public static float TableauLastX => TableauFirstX + _cardIntervalH * 6f;
        public static float TableauBaseY { get; private set; }
        public static Vector2 TableauFirstBase => _tableauBases[0];
        public static Vector2 TableauLastBase => _tableauBases[6];
        private static readonly Vector2[] _tableauBases = new Vector2[7];

        public static Vector2 FoundFirst => _foundBases[0];
        public static Vector2 FoundLast => _foundBases[3];
        private static readonly Vector2[] _foundBases = new Vector2[4];

        public static Vector2 StockBase { get; private set; }

        public static Vector2 WasteBase { get; private set; }
        public static Vector2 WasteMid { get; private set; }
        public static Vector2 WasteTop { get; private set; }

        public static Vector3 RecycleSlot { get; private set; }
        public static Vector3 DrawTouchBox { get; private set; }
        public static Vector3 WasteTouchBox { get; private set; }

        /// <summary>
        /// The recycle slot and draw touch box share the stock position; the waste touch box uses
        /// the middle waste spot.
        /// </summary>
        public static void ReCalculate(Camera cam, ScreenAspect aspect, bool isRightHand)
        {
            if (ScreenAspectHelper.IsTall(aspect))
            {
                ReCalForTall(cam, isRightHand);
            }
            else
            {
                ReCalForWide(cam, isRightHand);
            }

            RecycleSlot = StockBase.To3(_slotZ);
            DrawTouchBox = StockBase.To3(_drawBoxZ);
            WasteTouchBox = WasteMid.To3(_drawBoxZ);
        }

        public static void ReCalForTall(Camera cam, bool isRightHand)
        {
            // Centres the seven columns so column 3 lands at CenterX + 0.02. With CenterX 0 the
            // columns run from -3.13 to 3.17.
            TableauFirstX = GameBoardBound.CenterX - _cardIntervalH * 3f + _tableauXOffset;
            TableauBaseY = GameBoardBound.Top - 2.16f - 0.44f;

            for (int i = 0; i != _tableauBases.Length; ++i)
            {
                _tableauBases[i] = new Vector2(TableauFirstX + i * _cardIntervalH, TableauBaseY);
            }

            // Foundations form a row 1.7 units above the tableau, over columns 0 to 3 for
            // right-handed play and columns 3 to 6 otherwise.
            float foundBaseY = TableauBaseY + _cardIntervalV + 0.26f;
            float foundBaseX = _tableauBases[isRightHand ? 0 : 3].x;
            for (int i = 0; i != _foundBases.Length; ++i)
            {
                _foundBases[i] = new Vector2(foundBaseX + i * _cardIntervalH, foundBaseY);
            }

            // The stock takes the last column for right-handed play and the first otherwise, so it
            // stays clear of the foundations.
            float stockX = isRightHand ? TableauLastX : TableauFirstX;

            StockBase = new Vector3(stockX, foundBaseY);
            // The waste fans leftward in both cases. For right-handed play with the stock at 3.17,
            // top is 2.03, mid 1.63 and base 1.23.
            float wasteTopX = isRightHand ? (StockBase.x - 1.14f) : (StockBase.x + 1.98f);
            WasteTop = new Vector2(wasteTopX, foundBaseY);
            WasteMid = new Vector2(wasteTopX - _wasteInterval, foundBaseY);
            WasteBase = new Vector2(wasteTopX - 0.8f, foundBaseY);
        }

        public static void ReCalForWide(Camera cam, bool isRightHand)
        {
            // The half-column shift moves the tableau away from the foundation side. With CenterX
            // 0, right-handed play spans -3.575 to 2.725 and left-handed play spans -2.725 to
            // 3.575.
            float firstXOffset = isRightHand ? 0.1f : -0.1f;
            float extraShiftTableauX = isRightHand ? 0.5f : -0.5f;

            TableauFirstX = GameBoardBound.CenterX + firstXOffset - _cardIntervalH * (3 + extraShiftTableauX);
            TableauBaseY = GameBoardBound.Top - 0.72f - 0.13f;
            for (int i = 0; i != _tableauBases.Length; ++i)
            {
                _tableauBases[i] = new Vector2(TableauFirstX + i * _cardIntervalH, TableauBaseY);
            }

            // Foundations form a vertical column 0.75 in from the bound edge, on the left for
            // right-handed play. They stack downward from CenterY + 2.15 in steps of 1.44, giving
            // 2.15, 0.71, -0.73 and -2.17 for CenterY 0.
            float foundX = isRightHand ? (GameBoardBound.Left + 0.75f) : (GameBoardBound.Right - 0.75f);
            float foundFirstY = GameBoardBound.CenterY + 2.15f;
            for (int i = 0; i != _foundBases.Length; ++i)
            {
                _foundBases[i] = new Vector2(foundX, foundFirstY - (i * _cardIntervalV));
            }

            float stockX = isRightHand ? (GameBoardBound.Right - 1.15f) : (GameBoardBound.Left + 1.15f);

            // Stock and waste use fixed world y values, -1.4 and 0.5, rather than values derived
            // from the bound.
            StockBase = new Vector3(stockX, -1.4f);
            float wasteTopX = isRightHand ? (GameBoardBound.Right - 0.8f) : (GameBoardBound.Left + 1.6f);
            WasteTop = new Vector2(wasteTopX, 0.5f);
            WasteMid = new Vector2(wasteTopX - _wasteInterval, 0.5f);
            WasteBase = new Vector2(wasteTopX - 0.8f, 0.5f);
        }

        public static Vector2 Tableau(TableauIdx tableauIdx)
        {
            return _tableauBases[tableauIdx.ToValue()];
        }

        public static float TableauX(TableauIdx tableauIdx)
        {
            return Tableau(tableauIdx).x;
        }

        public static Vector3 TableauSlot(TableauIdx tableauIdx)
        {
            return Tableau(tableauIdx).To3(_slotZ);
        }

        public static Vector2 Found(FoundIdx foundIdx)
        {
            return _foundBases[foundIdx.ToValue()];
        }

        public static Vector3 Found(FoundIdx foundIdx, PileIdx pileIdx)
        {
            // Each higher pile index gets a z one lower, so stacked cards stay ordered in depth.
            return Found(foundIdx).To3(-pileIdx.ToValue());
        }

        public static Vector3 Found(FoundCardLoc foundLoc)
        {
            return Found(foundLoc.FoundIdx, foundLoc.PileIdx);
        }

        public static Vector3 FoundSlot(FoundIdx foundIdx)
        {
            return _foundBases[foundIdx.ToValue()].To3(_slotZ);
        }

        public static Vector3 Stock(PileIdx pileIdx)
        {
            return StockBase.To3(-pileIdx.ToValue());
        }

        /// <summary>
        /// Zero cards above picks the top spot, one picks the middle, and any other count picks the
        /// base. Only the top three waste cards therefore show apart.
        /// </summary>
        public static Vector2 WasteFromTop(int numOfAboveCards)
        {
            switch (numOfAboveCards)
            {
                case 0: return WasteTop;
                case 1: return WasteMid;
                default: return WasteBase;
            }
        }

        public static Vector3 WasteFromBottom(int totalCards, PileIdx pileIdx)
        {
            // An empty waste replaces the index with PileIdx.Null before both the count and the z
            // are derived.
            if (totalCards == 0)
            {
                pileIdx = PileIdx.Null;
            }

            // With 5 cards, index 4 has none above and gets WasteTop at z 21. Index 3 gets
            // WasteMid at z 22. Index 0 has four above and gets WasteBase at z 25.
            int numOfAboveCards = totalCards - (int)pileIdx - 1;

            return WasteFromTop(numOfAboveCards).To3(_slotZ - (int)pileIdx);
        }
    }
}
