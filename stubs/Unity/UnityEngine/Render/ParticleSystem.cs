// Stand-in for Unity's UnityEngine.ParticleSystem and ParticleSystemRenderer (keep their settings; emit nothing).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
	}

	public class ParticleSystemRenderer : Renderer
	{
	}
}
