// Stand-in for the UniWebView 2 plug-in: a web view component with no web engine (loads report failure, nothing is shown).
using System;
using UnityEngine;

public enum UniWebViewTransitionEdge { None }

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

	public event LoadCompleteDelegate OnLoadComplete;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;

	public string url;
	public bool toolBarShow;

	public string currentUrl { get; private set; }

	public void Load()
	{
		currentUrl = url;
		OnLoadComplete?.Invoke(this, false, "No web view on this platform");
	}

	public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
	{
		finishAction?.Invoke();
	}
}
