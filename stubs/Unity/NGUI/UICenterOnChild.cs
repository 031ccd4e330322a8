// Stand-in for NGUI's UICenterOnChild (springs the scroll view's panel so a child sits at the view's centre).
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	const float _springStrength = 8f;

	public void CenterOn(Transform target)
	{
		var scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		var panel = scrollView != null ? scrollView.GetComponent<UIPanel>() : null;
		if (panel == null || target == null)
			return;
		var corners = panel.localCorners;
		var center = (corners[0] + corners[2]) * 0.5f;
		var offset = panel.transform.InverseTransformPoint(target.position) - center;
		offset.z = 0f;
		SpringPanel.Begin(panel.gameObject, panel.transform.localPosition - offset, _springStrength);
	}
}
