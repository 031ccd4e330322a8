// Stand-in for NGUI's UITable (lays its children out in rows of `columns`, cells sized by their widgets plus padding).
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding = Vector2.zero;

	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			var child = transform.GetChild(i);
			if (child.gameObject.activeSelf)
				list.Add(child);
		}
		return list;
	}

	public void Reposition()
	{
		var list = GetChildList();
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rows = (list.Count + cols - 1) / cols;
		var colWidth = new float[cols];
		var rowHeight = new float[rows];
		for (int i = 0; i < list.Count; i++)
		{
			// Each cell is sized here only by the child's own UIWidget; NGUI's table measures the
			// bounds of all widgets under each child.
			var widget = list[i].GetComponent<UIWidget>();
			if (widget == null)
				continue;
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], widget.width);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], widget.height);
		}
		float y = 0f;
		for (int r = 0; r < rows; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; c++)
			{
				var child = list[r * cols + c];
				child.localPosition = new Vector3(x + padding.x + colWidth[c] * 0.5f, y - padding.y - rowHeight[r] * 0.5f, child.localPosition.z);
				x += colWidth[c] + padding.x * 2f;
			}
			y -= rowHeight[r] + padding.y * 2f;
		}
	}
}
