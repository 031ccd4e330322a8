// Stand-in for Unity's UnityEngine.Collider2D and BoxCollider2D (world bounds from the transform).
namespace UnityEngine
{
	/// <summary>
	/// Bounds come from the transform alone, with no physics shape. The base class gives a
	/// zero-size box at the offset point. BoxCollider2D transforms the four corners of offset ±
	/// size/2, encloses them, then flattens the box to zero depth at the transform's z.
	/// </summary>
	public class Collider2D : Behaviour
	{
		public Vector2 offset;

		public virtual Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.zero);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		public override Bounds bounds
		{
			get
			{
				var t = transform;
				var half = size * 0.5f;
				var b = new Bounds(t.TransformPoint(offset - half), Vector3.zero);
				b.Encapsulate(t.TransformPoint(offset + half));
				b.Encapsulate(t.TransformPoint(offset + new Vector2(half.x, -half.y)));
				b.Encapsulate(t.TransformPoint(offset + new Vector2(-half.x, half.y)));
				var c = b.center;
				var e = b.extents;
				b.center = new Vector3(c.x, c.y, t.position.z);
				b.extents = new Vector3(e.x, e.y, 0f);
				return b;
			}
		}
	}
}
