// Stand-in for Unity's UnityEngine.Collider and BoxCollider (3D colliders; kept, never simulated).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
	}
}
