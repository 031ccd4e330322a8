// Stand-in for NGUI's UIButtonColor (the colour a button's target shows; no input here to tint it).
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color defaultColor = Color.white;
}
