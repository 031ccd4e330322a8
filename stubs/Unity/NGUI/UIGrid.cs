// Stand-in for NGUI's UIGrid (lays its children out in a horizontal row of fixed cells).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	public void Reposition()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			var child = transform.GetChild(i);
			child.localPosition = new Vector3(i * cellWidth, 0f, child.localPosition.z);
		}
	}
}
