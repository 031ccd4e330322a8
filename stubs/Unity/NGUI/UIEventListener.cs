// Stand-in for NGUI's UIEventListener (click delegate of a UI object, with this game's common click sound hook).
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public static VoidDelegate commonPlaySoundOnClick;

	public VoidDelegate onClick;
	public bool shouldPlaySound = true;

	public static UIEventListener Get(GameObject go)
	{
		var listener = go.GetComponent<UIEventListener>();
		if (listener == null)
			listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	// Raises a click as NGUI's input does (a UI click is ignored while UICamera.ignoreAllEvents is set).
	public void OnClick()
	{
		if (UICamera.ignoreAllEvents || !enabled)
			return;
		if (shouldPlaySound && commonPlaySoundOnClick != null)
			commonPlaySoundOnClick(gameObject);
		if (onClick != null)
			onClick(gameObject);
	}
}
