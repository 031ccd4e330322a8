/*
 * Shows Twitter's web tweet form in a UniWebView. Open creates a GameObject holding this component
 * and the web view, and the web view's events drive closing. A completed tweet page reports true,
 * a close request reports false, and either way the object is destroyed. While enabled, the
 * component makes NGUI ignore input and swallows the back key.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    public class TwitterWebShare : MonoBehaviour
    {
        private Action<bool> _onClose;

        private static string MakeShareUrl(string url, string messageToShow)
        {
            // The message is URL-escaped and joined to url with a plus, which decodes to a space
            // in the query.
            return SB.Inst.Append("https://twitter.com/intent/tweet?status=").Append(WWW.EscapeURL(messageToShow)).Append("+").Append(url).ToString();
        }

        public static bool Open(string url, string messageToShow, Action<bool> onClose)
        {
            var go = new GameObject("WebView");
            var component = go.gameObject.AddComponent<TwitterWebShare>();
            // OnEnable has already run inside AddComponent, before this callback is set.
            component._onClose = onClose;

            var wv = go.AddComponent<UniWebView>();
            wv.toolBarShow = true;
            wv.url = MakeShareUrl(url, messageToShow);
            wv.OnLoadComplete += component.OnLoadCompleted;
            wv.OnWebViewShouldClose += component.OnWebViewShouldClose;
            wv.Load();
            wv.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
            return true;
        }

        private void OnEnable()
        {
            UICamera.ignoreAllEvents = true;
            BackKeyBinder.PushDoNothing(this); // 한 번 터치에 열림과 닫힘이 되는 현상이 있어 이벤트를 빈 델리게이트로 묶어놓음.
        }

        private void OnDisable()
        {
            UICamera.ignoreAllEvents = false;
            BackKeyBinder.Erase(this);
        }

        private void OnLoadCompleted(UniWebView webView, bool success, string error)
        {
            var url = webView.currentUrl;
            Debug.Log("OnLoadComplete: " + url + " " + success);

            if (!success)
            {
                return;
            }

            // Only a load of the completion page counts as submitted; failed loads are ignored.
            if (url.Contains("intent/tweet/complete"))
            {
                OnComplete();
            }
        }

        private bool OnWebViewShouldClose(UniWebView webView)
        {
            BeforeClose(false);
            Destroy(gameObject);
            return true;
        }

        private void BeforeClose(bool submitted)
        {
            UICamera.ignoreAllEvents = false;
            _onClose.CheckAndCall(submitted);
        }

        private void OnComplete()
        {
            BeforeClose(true);
            Destroy(gameObject);
        }
    }
}
