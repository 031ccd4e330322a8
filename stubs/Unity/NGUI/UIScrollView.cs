// Stand-in for NGUI's UIScrollView (drag state of a scrolled panel; no input here to drag it).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	bool _pressed;

	public bool isDragging
	{
		get { return _pressed; }
	}

	public void DisableSpring()
	{
		var sp = GetComponent<SpringPanel>();
		if (sp != null)
			sp.enabled = false;
	}

	public void SetCurrentMomentum(Vector2 momentum, bool pressed)
	{
		_pressed = pressed;
	}
}
