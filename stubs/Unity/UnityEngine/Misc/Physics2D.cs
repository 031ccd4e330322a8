// Stand-in for Unity's UnityEngine.Physics2D and RaycastHit2D (ray and box casts against the enabled 2D colliders' bounds).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics2D
	{
		public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results) =>
			RaycastNonAlloc(origin, direction, results, Mathf.Infinity);

		public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance) =>
			Cast(origin, Vector2.zero, direction, results, distance);

		/// <summary>
		/// The angle is ignored and the box stays axis-aligned, unlike Unity, which rotates it.
		/// </summary>
		public static int BoxCastNonAlloc(Vector2 origin, Vector2 size, float angle, Vector2 direction, RaycastHit2D[] results, float distance) =>
			Cast(origin, size * 0.5f, direction, results, distance);

		// A box of half size `half` moved along the ray hits a collider when the ray hits the collider's bounds grown by `half`.
		static int Cast(Vector2 origin, Vector2 half, Vector2 direction, RaycastHit2D[] results, float distance)
		{
			var dir = direction.normalized;
			var hits = new List<RaycastHit2D>();
			// Colliders on the Ignore Raycast layer are still hit here, unlike Unity's default
			// layer mask.
			foreach (var collider in Object.FindObjectsOfType<Collider2D>())
			{
				if (!collider.enabled)
					continue;
				var b = collider.bounds;
				Vector2 min = (Vector2)b.min - half, max = (Vector2)b.max + half;
				if (Enter(origin.x, dir.x, min.x, max.x, out var x0, out var x1) && Enter(origin.y, dir.y, min.y, max.y, out var y0, out var y1))
				{
					var t0 = Math.Max(Math.Max(x0, y0), 0f);
					var t1 = Math.Min(x1, y1);
					if (t0 <= t1 && t0 <= distance)
						hits.Add(new RaycastHit2D { collider = collider, distance = t0 });
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			var count = Math.Min(hits.Count, results.Length);
			for (var i = 0; i < count; i++)
				results[i] = hits[i];
			return count;
		}

		static bool Enter(float origin, float dir, float min, float max, out float t0, out float t1)
		{
			if (dir == 0f)
			{
				t0 = float.NegativeInfinity;
				t1 = float.PositiveInfinity;
				return origin >= min && origin <= max;
			}
			var a = (min - origin) / dir;
			var b = (max - origin) / dir;
			t0 = Math.Min(a, b);
			t1 = Math.Max(a, b);
			return true;
		}
	}
}
