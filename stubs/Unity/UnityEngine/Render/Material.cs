// Stand-in for Unity's UnityEngine.Material (nothing is drawn).
namespace UnityEngine
{
	public class Material : Object
	{
	}
}
