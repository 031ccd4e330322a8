// Stand-in for Unity's UnityEngine.Renderer (draws nothing; keeps its material and sorting settings).
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}
}
