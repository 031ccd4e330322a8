/*
 * A popup that lists every supported language as buttons in a two-column grid whose height follows
 * the row count. Open instantiates it under the UI root and scales it in, unaffected by time
 * scale. Start wires the close handlers, builds the grid and sizes the container. Picking a
 * language other than the current one saves it and reloads the game scene. The current language's
 * button shows as selected and gets no click handler.
 */
using UnityEngine;
using System;
using DG.Tweening;

namespace Solitaire {
    public class SettingsLanguagePopup : MonoBehaviour {
        public Transform Container;
        public UIWidget TouchBlocker;
        public UIWidget CloseButton;
        public LangButton PrefabLangButton;
        public GameObject ButtonRoot;

        const int _buttonHeight = 115;

        public static SettingsLanguagePopup Open(Action changeCallback) {
            var popup = R.UI.InstantiateLanguagePopup ();
            popup.transform.SetParent (UIRoot.cur.transform, false);
            DOTweenCustom.AppearScale (popup.Container, 0.3f).SetUpdate (true);
            return popup;
        }

        void Start() {
            if (CloseButton) {
                CloseButton.SetOnClick(OnClickClose);
            }
            if (TouchBlocker) {
                TouchBlocker.SetOnClick (OnClickClose);
            }

            CreateButtons ();
            SetLayout ();
        }

        void OnClickClose() {
            Close ();
        }

        void Close() {
            Destroy (gameObject);
        }

        void CreateButtons() {
            int idx = 0;
            foreach (var lang in LangMeta.Supports) {
                var selected = MyLang.IsNow (lang);
                var btn = PrefabLangButton.InstantiateToParent (ButtonRoot.transform);
                btn.Init (LangMeta.GetName(lang), selected);

                int posX = (idx % 2 == 0) ? -155 : 155;
                // For example, index 3 goes in the right column because it is odd, on row 3/2 = 1,
                // at x 155 and y -115*1-140 = -255.
                int posY = -_buttonHeight * (idx / 2) - 140;
                btn.transform.SetLocalPosXY (posX, posY);

                if (!selected) {
                    btn.FindWidget ().SetOnClick (() => OnClick (lang));
                } else {
                    // The selected button's press-scale is disabled, since pressing it does
                    // nothing.
                    btn.GetComponent<UIButtonScale> ().enabled = false;
                }
                idx++;
            }
        }

        void SetLayout() {
            int cnt = LangMeta.Supports.Length;
            // Rounding up gives an odd count a row for its last button. For example, 5 languages
            // make 3 rows and a height of 100+3*115 = 445.
            int lineCnt = (int)Math.Ceiling(cnt / 2f);

            var widget = Container.FindWidget ();
            widget.height = 100 + lineCnt * _buttonHeight;

            // Integer division: a height of 445 raises the container by 222.
            int posY = widget.height / 2;
            Container.SetLocalPosXY (0, posY);
        }

        void OnClick(SystemLanguage lang) {
            MyLang.Set (lang);
            // The scene reload rebuilds the UI, so text in the new language takes effect.
            GameManager.Cur.PrepareForSceneChange (true);
            SceneLoader.LoadGame ();
        }
    }
}
