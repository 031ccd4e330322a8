// Stand-in for Unity's UnityEngine.Animator (records the triggers set; plays nothing).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly HashSet<string> _triggers = new HashSet<string>();

		public void SetTrigger(string name) => _triggers.Add(name);
	}
}
