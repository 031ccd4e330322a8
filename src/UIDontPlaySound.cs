/*
 * Turns off the click sound on this object's UI event listener when it starts.
 */
using UnityEngine;


namespace Solitaire
{
	public class UIDontPlaySound : MonoBehaviour
	{
		void Start()
		{
			UIEventListener.Get( gameObject ).shouldPlaySound = false;
		}
	}
}
