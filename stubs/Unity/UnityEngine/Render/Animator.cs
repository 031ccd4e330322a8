// Stand-in for Unity's UnityEngine.Animator (plays nothing).
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public void SetTrigger(string name) { }
	}
}
