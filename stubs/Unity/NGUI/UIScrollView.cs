// Stand-in for NGUI's UIScrollView (drag state and momentum of a scrolled panel; no input here to drag it).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    Vector3 _momentum;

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
        _momentum = momentum;
        _pressed = pressed;
    }
}
