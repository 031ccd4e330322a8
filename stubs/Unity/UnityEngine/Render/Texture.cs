// Stand-in for Unity's UnityEngine.Texture (an image's size).
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}
}
