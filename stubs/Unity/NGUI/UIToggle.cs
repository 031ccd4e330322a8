// Stand-in for NGUI's UIToggle (a checkbox's onChange list; no input here to change it).
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
}
