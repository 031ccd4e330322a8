// Stand-in for NGUI's UIRoot (scales the UI to a virtual height; the current root is UIRoot.cur).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		Flexible,
		Constrained,
	}

	public static UIRoot cur;

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public bool fitWidth;
	public bool fitHeight = true;

	public int activeHeight
	{
		get
		{
			// The Flexible style here always gives the screen height; NGUI clamps it between the
			// root's minimum and maximum height.
			if (scalingStyle == Scaling.Flexible)
				return Screen.height;
			float aspect = (float)Screen.width / Screen.height;
			if (fitWidth && (!fitHeight || aspect < (float)manualWidth / manualHeight))
				return Mathf.RoundToInt(manualWidth / aspect);
			return manualHeight;
		}
	}

	void Awake()
	{
		cur = this;
	}

	void OnEnable()
	{
		cur = this;
	}

	void OnDestroy()
	{
		if (cur == this)
			cur = null;
	}

	void Start()
	{
		UpdateScale(false);
	}

	public void UpdateScale(bool updateAnchors = true)
	{
		int height = activeHeight;
		if (height <= 0)
			return;
		float size = 2f / height;
		transform.localScale = new Vector3(size, size, size);
		if (updateAnchors)
			UpdateAllAnchors();
	}

	public void UpdateAllAnchors()
	{
		UIRect.ForEachInHierarchy(transform, r => r.UpdateAnchors());
	}
}
