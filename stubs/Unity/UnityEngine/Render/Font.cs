// Stand-in for Unity's UnityEngine.Font (a named font asset; no glyphs).
namespace UnityEngine
{
	public class Font : Object
	{
	}
}
