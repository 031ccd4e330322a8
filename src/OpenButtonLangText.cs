/*
 * Lays out the two labels of a button for the current language from a fixed table. Each language
 * maps to a Def2 holding font size, local x and y, width and height for Label1 and for Label2.
 * Awake saves Label1's original spacingX and applies the layout. AdjustLabel can be called again
 * later, for example after the language changes: Thai sets Label1's spacingX to 6, and every other
 * language restores the saved value.
 */
using System.Collections.Generic;
using UnityEngine;
using SL = UnityEngine.SystemLanguage;

namespace Solitaire
{
    /// <summary>
    /// 言語によってラベルの位置と大きさを変える
    /// </summary>
    public class OpenButtonLangText : MonoBehaviour
    {
        public UILabel Label1;
        public UILabel Label2;
        /// <summary>
        /// Saved in Awake before any change, so switching away from Thai can restore it.
        /// </summary>
        int _orgSpacingX;

        /// <summary>
        /// The layout of one label: font size, local x and y, and the width and height given to
        /// SetSize.
        /// </summary>
        struct Def
        {
            public readonly int FontSize;
            public readonly int X;
            public readonly int Y;
            public readonly int W;
            public readonly int H;
            public Def(int fontSize, int x, int y, int w, int h) { FontSize = fontSize; X = x; Y = y; W = w; H = h; }
        }
        struct Def2
        {
            public readonly Def First, Second;
            public Def2(Def first, Def second) { First = first; Second = second; }
        }

        /// <summary>
        /// Ten languages are listed; the indexer in AdjustLabel throws KeyNotFoundException for any
        /// other value returned by MyLang.Get.
        /// </summary>
        static readonly Dictionary<SL, Def2> _dict = new Dictionary<SL, Def2>(16)
        {
            /* SL.English   */ { SL.English           , new Def2(new Def(fontSize:80, x: 286, y: 75, w: 222, h: 88), new Def(fontSize:43, x: 286, y: 13, w: 204, h: 64)) },
            /* SL.Korean    */ { SL.Korean            , new Def2(new Def(fontSize:80, x: 296, y: 94, w: 168, h: 46), new Def(fontSize:80, x: 296, y: 20, w: 212, h: 90)) },
            /* SL.Thai      */ { SL.Thai              , new Def2(new Def(fontSize:80, x: 285, y: 90, w: 148, h: 90), new Def(fontSize:50, x: 285, y:  7, w: 216, h: 64)) },
            /* SL.German    */ { SL.German            , new Def2(new Def(fontSize:50, x: 292, y: 83, w: 219, h: 66), new Def(fontSize:60, x: 289, y: 15, w: 242, h: 92)) },
            /* SL.French    */ { SL.French            , new Def2(new Def(fontSize:70, x: 288, y: 76, w: 211, h: 90), new Def(fontSize:50, x: 288, y: 16, w: 210, h: 66)) },
            /* SL.ChineseTraditional */ { SL.ChineseTraditional, new Def2(new Def(fontSize:80, x: 294, y: 96, w: 163, h: 78), new Def(fontSize:60, x: 294, y: 23, w: 218, h: 94)) },
            /* SL.Japanese  */ { SL.Japanese          , new Def2(new Def(fontSize:70, x: 288, y: 85, w: 236, h: 66), new Def(fontSize:80, x: 285, y: 19, w: 208, h: 64)) },
            /* SL.Spanish   */ { SL.Spanish           , new Def2(new Def(fontSize:80, x: 286, y: 73, w: 205, h: 82), new Def(fontSize:50, x: 288, y: 15, w: 216, h: 66)) },
            /* SL.Portuguese*/ { SL.Portuguese        , new Def2(new Def(fontSize:80, x: 284, y: 70, w: 215, h: 92), new Def(fontSize:80, x: 286, y: 14, w: 228, h: 74)) },
            /* SL.Russian   */ { SL.Russian           , new Def2(new Def(fontSize:50, x: 293, y: 76, w: 228, h: 88), new Def(fontSize:34, x: 286, y: 16, w: 228, h: 72)) },
        };

        //--------------------------------
        // ■Unityイベント
        //--------------------------------

        void Awake()
        {
            _orgSpacingX = Label1.spacingX;
            AdjustLabel();
        }
        
        public void AdjustLabel()
        {
            var lang = MyLang.Get();

            // First applies to Label1 and Second to Label2.
            var def2 = _dict[lang];

            AdjustLabel(Label1, def2.First);
            AdjustLabel(Label2, def2.Second);

            // タイ語の場合は
            if (lang == SL.Thai)
            {
                // Thai alone gets a fixed spacing; the font size and position still come from the
                // table.
                Label1.spacingX = 6;
            }
            else
            {
                Label1.spacingX = _orgSpacingX;
            }
        }
        /// <summary>
        /// Example: for English, Label1 moves to (286, 75), is sized 222 × 88 and uses font size
        /// 80.
        /// </summary>
        static void AdjustLabel(UILabel label, Def def)
        {
            label.transform.SetLocalPosXY(def.X, def.Y);
            label.SetSize(def.W, def.H);
            label.fontSize = def.FontSize;
        }
    }
}
