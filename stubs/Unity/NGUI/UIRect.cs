// Stand-in for NGUI's UIRect (anchored rectangle base of widgets and panels).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
		public UIRect rect;

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}
	}

	public enum AnchorUpdate
	{
		OnEnable,
		OnUpdate,
		OnStart,
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	protected bool mChanged = true;
	bool _anchorsCached;
	bool _updateAnchorsPending;
	int _updateFrame = -1;

	public abstract float alpha { get; set; }
	public abstract Vector3[] localCorners { get; }

	public Vector3[] worldCorners
	{
		get
		{
			var corners = localCorners;
			for (int i = 0; i < 4; i++)
				corners[i] = transform.TransformPoint(corners[i]);
			return corners;
		}
	}

	public virtual bool canBeAnchored
	{
		get { return true; }
	}

	public bool isAnchored
	{
		get
		{
			return canBeAnchored && (leftAnchor.target != null || rightAnchor.target != null ||
				bottomAnchor.target != null || topAnchor.target != null);
		}
	}

	public Vector3[] GetSides(Transform relativeTo)
	{
		var c = worldCorners;
		var sides = new Vector3[]
		{
			(c[0] + c[1]) * 0.5f,
			(c[1] + c[2]) * 0.5f,
			(c[2] + c[3]) * 0.5f,
			(c[3] + c[0]) * 0.5f,
		};
		if (relativeTo != null)
		{
			for (int i = 0; i < 4; i++)
				sides[i] = relativeTo.InverseTransformPoint(sides[i]);
		}
		return sides;
	}

	public void ResetAnchors()
	{
		_anchorsCached = true;
		foreach (var a in new[] { leftAnchor, rightAnchor, bottomAnchor, topAnchor })
			a.rect = a.target != null ? a.target.GetComponent<UIRect>() : null;
	}

	public void UpdateAnchors()
	{
		if (!_anchorsCached)
			ResetAnchors();
		if (isAnchored)
			OnAnchor();
	}

	public void ResetAndUpdateAnchors()
	{
		ResetAnchors();
		UpdateAnchors();
	}

	public void ResetIsAnchorUpdated()
	{
		_updateFrame = -1;
		_updateAnchorsPending = true;
	}

	public void SetAnchor(Transform t)
	{
		SetAnchor(t != null ? t.gameObject : null, 0, 0, 0, 0);
	}

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		var t = go != null ? go.transform : null;
		SetAnchorPoint(leftAnchor, t, 0f, left);
		SetAnchorPoint(bottomAnchor, t, 0f, bottom);
		SetAnchorPoint(rightAnchor, t, 1f, right);
		SetAnchorPoint(topAnchor, t, 1f, top);
		ResetAndUpdateAnchors();
	}

	static void SetAnchorPoint(AnchorPoint a, Transform t, float relative, int absolute)
	{
		a.target = t;
		a.relative = relative;
		a.absolute = absolute;
	}

	public void Invalidate(bool includeChildren)
	{
		mChanged = true;
		if (!includeChildren)
			return;
		ForEachInHierarchy(transform, r => r.mChanged = true);
	}

	internal static void ForEachInHierarchy(Transform t, System.Action<UIRect> action)
	{
		foreach (var rect in t.GetComponents<UIRect>())
			action(rect);
		for (int i = 0; i < t.childCount; i++)
			ForEachInHierarchy(t.GetChild(i), action);
	}

	protected virtual void OnEnable()
	{
		if (updateAnchors == AnchorUpdate.OnEnable)
			_updateAnchorsPending = true;
	}

	protected virtual void Start()
	{
		ResetAnchors();
		_updateAnchorsPending = true;
	}

	public void Update()
	{
		if (_updateFrame == Time.frameCount)
			return;
		_updateFrame = Time.frameCount;
		if (updateAnchors == AnchorUpdate.OnUpdate || _updateAnchorsPending)
		{
			_updateAnchorsPending = false;
			UpdateAnchors();
		}
		OnUpdate();
	}

	protected virtual void OnUpdate()
	{
	}

	// Moves and sizes the rect so that its edges (in its parent's space) follow the anchors.
	protected virtual void OnAnchor()
	{
	}

	// The anchored edges in the parent's space; an edge without a target keeps its current place.
	protected void GetAnchoredEdges(ref float left, ref float bottom, ref float right, ref float top)
	{
		var parent = transform.parent;
		if (leftAnchor.target != null)
			left = AnchorSide(leftAnchor, parent, true);
		if (rightAnchor.target != null)
			right = AnchorSide(rightAnchor, parent, true);
		if (bottomAnchor.target != null)
			bottom = AnchorSide(bottomAnchor, parent, false);
		if (topAnchor.target != null)
			top = AnchorSide(topAnchor, parent, false);
	}

	static float AnchorSide(AnchorPoint a, Transform parent, bool horizontal)
	{
		var rect = a.rect != null && a.rect.transform == a.target ? a.rect : a.target.GetComponent<UIRect>();
		if (rect != null)
		{
			var sides = rect.GetSides(parent);
			return horizontal
				? sides[0].x + (sides[2].x - sides[0].x) * a.relative + a.absolute
				: sides[3].y + (sides[1].y - sides[3].y) * a.relative + a.absolute;
		}
		// A target without a UIRect always counts here as a point at its position, even when it is
		// a camera; NGUI anchors to a camera target's view edges.
		var pos = parent != null ? parent.InverseTransformPoint(a.target.position) : a.target.position;
		return (horizontal ? pos.x : pos.y) + a.absolute;
	}
}
