// Stand-in for NGUI's SpringPanel (eases a panel to a target position, shifting its clip offset so the view stays put).
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	UIPanel _panel;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		var sp = go.GetComponent<SpringPanel>();
		if (sp == null)
			sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		if (_panel == null)
			_panel = GetComponent<UIPanel>();
		var before = transform.localPosition;
		var after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * RealTime.deltaTime));
		if ((after - target).sqrMagnitude < 0.0001f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		if (_panel != null)
			_panel.clipOffset = new Vector2(_panel.clipOffset.x - (after.x - before.x), _panel.clipOffset.y - (after.y - before.y));
	}
}
