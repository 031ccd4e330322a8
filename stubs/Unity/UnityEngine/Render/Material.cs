// Stand-in for Unity's UnityEngine.Material (keeps its texture and colour).
namespace UnityEngine
{
	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
	}
}
