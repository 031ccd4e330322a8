// Stand-in for NGUI's UIWrapContent (a vertical list of pooled rows; each row is told which item it shows).
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public int minIndex;
	public int maxIndex;
	public OnInitializeItem onInitializeItem;

	readonly List<Transform> _children = new List<Transform>();

	// Rows sorted top to bottom, placed one itemSize apart downwards (row i shows item -i).
	public void SortBasedOnScrollMovement()
	{
		_children.Clear();
		for (int i = 0; i < transform.childCount; i++)
			_children.Add(transform.GetChild(i));
		_children.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		for (int i = 0; i < _children.Count; i++)
		{
			_children[i].localPosition = new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(_children[i], i);
		}
	}

	public void WrapContent()
	{
		for (int i = 0; i < _children.Count; i++)
		{
			var child = _children[i];
			if (child == null)
				continue;
			int realIndex = Mathf.RoundToInt(child.localPosition.y / itemSize);
			if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
				UpdateItem(child, i);
		}
	}

	void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem != null)
			onInitializeItem(item.gameObject, index, Mathf.RoundToInt(item.localPosition.y / itemSize));
	}
}
