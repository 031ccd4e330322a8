// Stand-in for NGUI's UIButtonScale (press/hover scale of a button's target; no input here to scale it).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	public void ResetScaleTo1()
	{
		(tweenTarget != null ? tweenTarget : transform).localScale = Vector3.one;
	}
}
