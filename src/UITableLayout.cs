/*
 * Resizes an NGUI table's child widgets and sets its column count and padding to match a tall or
 * wide screen aspect. AdjustAspect picks ratio, padding and column values by aspect, applies them
 * to every child that has a UIWidget, then repositions the table.
 */
using UnityEngine;

namespace Solitaire
{
    // ReSharper disable once InconsistentNaming
    [RequireComponent(typeof(UITable))]
    public class UITableLayout : MonoBehaviour
    {
        public UIWidget Target;
        
        public int ColumnForTall = 1;
        public int ColumnForWide = 2;

        public bool WidthRatioAdjust = true;
        public float WidthRatioForTall = 1.0f;
        public float WidthRatioForWide = 0.5f;

        public bool HeightRatioAdjust;
        public float HeightRatioForTall = 1.0f;
        public float HeightRatioForWide = 0.5f;

        public bool PaddingAdjust;
        public Vector2 PaddingTall = Vector2.zero;
        public Vector2 PaddingWide = Vector2.zero;

        private UITable _table;

        /// <summary>
        /// Looked up once and cached; RequireComponent keeps the UITable present.
        /// </summary>
        public UITable Table
        {
            get
            {
                if (_table == null)
                {
                    _table = GetComponent<UITable>();
                }
                return _table;
            }
        }

        public int GetColumnForAspect(ScreenAspect aspect)
        {
            return ScreenAspectHelper.Switch(aspect, ColumnForTall, ColumnForWide);
        }

        public void AdjustAspect(ScreenAspect aspect)
        {
            // Refreshes Target first so its size is current before child sizes are derived. For
            // example, a width of 720 with a wide ratio of 0.5 gives children a width of 360.
            Target.Update();

            var w = Mathf.RoundToInt(Target.width * ScreenAspectHelper.Switch(aspect, WidthRatioForTall, WidthRatioForWide));
            var h = Mathf.RoundToInt(Target.height * ScreenAspectHelper.Switch(aspect, HeightRatioForTall, HeightRatioForWide));
            foreach (var trans in Table.GetChildList())
            {
                var widget = trans.GetComponent<UIWidget>();
                // Children without a UIWidget are left unsized.
                if (widget == null) continue;

                if (WidthRatioAdjust) widget.width = w;
                if (HeightRatioAdjust) widget.height = h;
            }

            if (PaddingAdjust)
            {
                // Any aspect that is not tall gets the wide padding.
                Table.padding = !ScreenAspectHelper.IsTall(aspect) ? PaddingWide : PaddingTall;
            }

            Table.columns = GetColumnForAspect(aspect);
            Table.Reposition();
        }
    }
}
