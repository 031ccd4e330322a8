// Stand-in for Unity's UnityEngine.SpriteRenderer (keeps the sprite and tint; draws nothing).
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}
