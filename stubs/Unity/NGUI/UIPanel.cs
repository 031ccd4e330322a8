// Stand-in for NGUI's UIPanel (depth, alpha and clip region; unclipped panels span the root's view).
using UnityEngine;

public class UIPanel : UIRect
{
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;

	float _alpha = 1f;
	int _depth;

	public override float alpha
	{
		get { return _alpha; }
		set { _alpha = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// Setting depth here only stores the value; NGUI's panel also re-sorts its list of panels so
	/// that draw order follows the new depth.
	/// </summary>
	public int depth
	{
		get { return _depth; }
		set { _depth = value; }
	}

	bool isClipped
	{
		get { return baseClipRegion.z > 0f && baseClipRegion.w > 0f; }
	}

	public override bool canBeAnchored
	{
		get { return isClipped; }
	}

	public float width
	{
		get { return GetViewSize().x; }
	}

	Vector2 GetViewSize()
	{
		if (isClipped)
			return new Vector2(baseClipRegion.z, baseClipRegion.w);
		var root = NGUITools.FindInParents<UIRoot>(gameObject);
		float height = root != null ? root.activeHeight : Screen.height;
		return new Vector2(height * Screen.width / Screen.height, height);
	}

	public override Vector3[] localCorners
	{
		get
		{
			var size = GetViewSize();
			var center = isClipped ? new Vector2(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y) : Vector2.zero;
			float x0 = center.x - size.x * 0.5f, x1 = center.x + size.x * 0.5f;
			float y0 = center.y - size.y * 0.5f, y1 = center.y + size.y * 0.5f;
			return new[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	protected override void OnAnchor()
	{
		var pos = transform.localPosition;
		var corners = localCorners;
		float left = pos.x + corners[0].x, right = pos.x + corners[2].x;
		float bottom = pos.y + corners[0].y, top = pos.y + corners[2].y;
		GetAnchoredEdges(ref left, ref bottom, ref right, ref top);
		baseClipRegion = new Vector4((left + right) * 0.5f - pos.x - clipOffset.x, (bottom + top) * 0.5f - pos.y - clipOffset.y,
			right - left, top - bottom);
	}
}
