// Stand-in for NGUI's UICamera (the UI's event camera; ignoreAllEvents blocks UI clicks).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> _list = new List<UICamera>();

	public static bool ignoreAllEvents;

	public static Camera mainCamera
	{
		get
		{
			foreach (var cam in _list)
			{
				if (cam != null)
					return cam.GetComponent<Camera>();
			}
			return null;
		}
	}

	void OnEnable()
	{
		_list.Add(this);
	}

	void OnDisable()
	{
		_list.Remove(this);
	}
}
