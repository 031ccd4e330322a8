// Stand-in for Unity's UnityEngine.Renderer (draws nothing; keeps its material).
namespace UnityEngine
{
	public class Renderer : Component
	{
		/// <summary>
		/// A plain field, while Unity's material getter makes a copy.
		/// </summary>
		public Material material;
	}
}
