// Stand-in for NGUI's UIDragScrollView (links a widget to the scroll view it drags).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
