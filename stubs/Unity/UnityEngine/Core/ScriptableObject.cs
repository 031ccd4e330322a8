// Stand-in for Unity's UnityEngine.ScriptableObject (a plain data object).
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
