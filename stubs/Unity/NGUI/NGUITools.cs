// Stand-in for NGUI's NGUITools (hierarchy helpers).
using UnityEngine;

public static class NGUITools
{
	public static void DestroyChildren(this Transform t)
	{
		while (t.childCount != 0)
		{
			var child = t.GetChild(0);
			child.SetParent(null);
			Object.Destroy(child.gameObject);
		}
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
			return null;
		for (var t = go.transform; t != null; t = t.parent)
		{
			var comp = t.GetComponent<T>();
			if (comp != null)
				return comp;
		}
		return null;
	}
}
