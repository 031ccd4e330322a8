/*
 * Extension methods over Unity types: vector conversion and geometry, instantiating and finding
 * components, repeating or delayed coroutines, and per-axis edits of Transform position, rotation
 * and scale. Most Transform setters read the whole vector, change one part and write it back,
 * because Transform properties hand out struct copies. Camera helpers map points from one camera
 * to another through viewport space.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
	public static class UnityExtensionMethods
	{
		// change z and return new Vector3
		static public Vector3 To3(this Vector2 thiz, float z = 0f) { return new Vector3(thiz.x, thiz.y, z); }
		/// <summary>
		/// Copies the vector and replaces only z.
		/// </summary>
		static public Vector3 To3(this Vector3 thiz, float z)
		{
			Vector3 ret = thiz;
			ret.z = z;
			return ret;
		}

		// swap to x and y
		static public Vector2 SwapXY(this Vector2 thiz)
		{
			// thiz is a copy, so the caller's vector is untouched; (1, 2) returns (2, 1).
			float temp = thiz.y;
			thiz.y = thiz.x;
			thiz.x = temp;
			return thiz;
		}

		/// <summary>
		/// Rotates 90° counterclockwise: (1, 0) gives (0, 1).
		/// </summary>
		static public Vector2 Perpendicular(this Vector2 thiz) { return new Vector2(-thiz.y, thiz.x); }

		// angle between east and the vector
		static public float EularAngleAsRad(this Vector2 thiz) { return Mathf.Atan2(thiz.y, thiz.x); }
		/// <summary>
		/// Atan2 gives radians in -π..π, so degrees run -180..180; (0, -1) gives -90.
		/// </summary>
		static public float EularAngleAsDeg(this Vector2 thiz) { return Mathf.Rad2Deg * EularAngleAsRad(thiz); }

		static public bool InsideSquare(this Vector2 thiz, Vector2 other, float halfWidth, float offsetX = 0f, float offsetY = 0f)
		{
			// Offsets shift thiz before the test, and the bound is strict: thiz (0, 0), other (1,
			// 0), halfWidth 1 gives false.
			return Mathf.Abs(thiz.x + offsetX - other.x) < halfWidth
					&& Mathf.Abs(thiz.y + offsetY - other.y) < halfWidth;
		}

		static public Vector2 LimitAbsolute(this Vector2 thiz, Vector2 limit)
		{
			// Each axis is clamped to ±limit: (5, -3) with limit (2, 2) gives (2, -2).
			thiz.x = Mathf.Clamp(thiz.x, -limit.x, limit.x);
			thiz.y = Mathf.Clamp(thiz.y, -limit.y, limit.y);
			return thiz;
		}

		static public Vector2 Random(this Rect thiz)
		{
			float x = UnityEngine.Random.Range(thiz.xMin, thiz.xMax);
			float y = UnityEngine.Random.Range(thiz.yMin, thiz.yMax);
			return new Vector2(x, y);
		}

		static public bool IsGOActiveSelf(this Component thiz) { return thiz.gameObject.activeSelf; }
		static public void SetGOActive(this Component thiz, bool value) { thiz.gameObject.SetActive(value); }

		/// <summary>
		/// The clone is made at the scene root with no parent.
		/// </summary>
		static public GameObject Instantiate(this GameObject thiz) { return UnityEngine.Object.Instantiate(thiz); }
		static public GameObject InstantiateToParent(this GameObject thiz, Transform parent)
		{
			// A null prefab only logs a warning and returns null.
			if (thiz == null)
			{
				Debug.LogWarning("given prefab is null.");
				return null;
			}

			var instance = thiz.Instantiate();
			// worldPositionStays false keeps the prefab's local position, rotation and scale
			// relative to the new parent.
			instance.transform.SetParent(parent, false);
			return instance;
		}

		/// <summary>
		/// Clones the component's whole GameObject and returns the matching component on the copy.
		/// </summary>
		static public T Instantiate<T>(this T thiz) where T : Component { return thiz.gameObject.Instantiate().GetComponent<T>(); }
		static public T InstantiateToParent<T>(this T thiz, Transform parent) where T : Component
		{
			return thiz.gameObject.InstantiateToParent(parent).GetComponent<T>();
		}

		static public T GetOrAddComponent<T>(this Component thiz) where T : Component
		{
			var got = thiz.GetComponent<T>();
			// Returns the existing component when there is one, so repeated calls do not add a
			// second.
			return got != null ? got : thiz.gameObject.AddComponent<T>();
		}

		static public void DestroyComponent<T>(this GameObject thiz) where T : Component
		{
			var comp = thiz.GetComponent<T>();
			// Object.Destroy takes effect later in the frame, so HasComponent can still see the
			// component right after this call.
			if (comp != null)
				UnityEngine.Object.Destroy(comp);
		}

		public static void DestroyAllComponent<T>(this GameObject thiz) where T : Component
		{
			// GetComponents<T> also returns components derived from T, so those are destroyed as
			// well.
			var comps = thiz.GetComponents<T>();
			foreach (var comp in comps)
				UnityEngine.Object.Destroy(comp);
		}

		static public void DestroyAllComponent<T>(this Component thiz) where T : Component
		{
			thiz.gameObject.DestroyAllComponent<T>();
		}

		static public bool HasComponent<T>(this GameObject thiz) where T : Component { return thiz.GetComponent<T>() != null; }
		static public bool HasComponent<T>(this Component thiz) where T : Component { return thiz.GetComponent<T>() != null; }

		static IEnumerator CoroutineLoop(float period, Action procedure)
		{ while (true) { yield return new WaitForSeconds(period); procedure(); } }

		static public void StartCoroutineLoop(this MonoBehaviour thiz, float period, bool immediate, Action procedure)
		{
			// With immediate set, the first call runs synchronously; period 1 then gives calls at
			// 0, 1, 2 seconds and so on.
			if (immediate)
				procedure.Invoke();

			thiz.StartCoroutine(CoroutineLoop(period, procedure));
		}

		/// <summary>
		/// Runs procedure once, delay seconds after the coroutine starts.
		/// </summary>
		static IEnumerator CoroutineDelay(float delay, Action procedure) { yield return new WaitForSeconds(delay); procedure(); }

		static public void StartCoroutineDelay(this MonoBehaviour thiz, float delay, Action procedure)
		{ thiz.StartCoroutine(CoroutineDelay(delay, procedure)); }

		static public void SetPosX(this Transform thiz, float x) { var pos = thiz.position; pos.x = x; thiz.position = pos; }
		static public void SetPosY(this Transform thiz, float y) { var pos = thiz.position; pos.y = y; thiz.position = pos; }
		static public void SetPosZ(this Transform thiz, float z) { var pos = thiz.position; pos.z = z; thiz.position = pos; }

		static public void SetLocalPos0(this Transform thiz) { thiz.localPosition = Vector3.zero; }

		static public void SetLocalPosX(this Transform thiz, float x) { var pos = thiz.localPosition; pos.x = x; thiz.localPosition = pos; }
		static public void SetLocalPosY(this Transform thiz, float y) { var pos = thiz.localPosition; pos.y = y; thiz.localPosition = pos; }

		static public void SetLocalPosXY(this Transform thiz, Vector2 value) { SetLocalPosXY(thiz, value.x, value.y); }
		static public void SetLocalPosXY(this Transform thiz, float x, float y) { var pos = thiz.localPosition; pos.x = x; pos.y = y; thiz.localPosition = pos; }

		static public void SetLocalPosZ(this Transform thiz, float z) { var pos = thiz.localPosition; pos.z = z; thiz.localPosition = pos; }

		/// <summary>
		/// Parenting first and then setting position leaves pos as the world position whatever the
		/// parent's transform is.
		/// </summary>
		static public void SetParentAndPos(this Transform thiz, Transform parent, Vector3 pos) { thiz.SetParent(parent, false); thiz.position = pos; }
		static public void SetParentAndLocalPos(this Transform thiz, Transform parent, Vector3 pos)
		{ thiz.SetParent(parent, false); thiz.localPosition = pos; }

		/// <summary>
		/// The two-argument Vector3 constructor sets z to 0, so only x moves.
		/// </summary>
		static public void MovePosX(this Transform thiz, float x) { thiz.position += new Vector3(x, 0f); }
		static public void MovePosY(this Transform thiz, float y) { thiz.position += new Vector3(0f, y); }

		static public void MoveLocalPosX(this Transform thiz, float x) { thiz.localPosition += new Vector3(x, 0f); }
		static public void MoveLocalPosY(this Transform thiz, float y) { thiz.localPosition += new Vector3(0f, y); }
		/// <summary>
		/// To3 adds z 0, so only local x and y shift.
		/// </summary>
		static public void MoveLocalPos(this Transform thiz, Vector2 d) { thiz.localPosition += d.To3(); }

		static public void SetPosXY(this Transform thiz, Vector2 pos) { thiz.position = pos.To3(thiz.position.z); }
		/// <summary>
		/// Sets the world Z euler angle and keeps X and Y.
		/// </summary>
		static public void SetAngle(this Transform thiz, float angle) { var angles = thiz.eulerAngles; angles.z = angle; thiz.eulerAngles = angles; }
		static public float GetLocalAngle(this Transform thiz) { return thiz.localEulerAngles.z; }
		static public void SetLocalAngleY(this Transform thiz, float angle) { var angles = thiz.localEulerAngles; angles.y = angle; thiz.localEulerAngles = angles; }
		[Obsolete("use SetLocalAngle instead")]
		static public void SetLocalAngleZ(this Transform thiz, float angle) { SetLocalAngle(thiz, angle); }
		static public void SetLocalAngle(this Transform thiz, float angle) { var angles = thiz.localEulerAngles; angles.z = angle; thiz.localEulerAngles = angles; }
		static public void SetLocalAngle0(this Transform thiz) { SetLocalAngle(thiz, 0f); }
		/// <summary>
		/// flip true sets the local Y angle to 0 and flip false sets it to 180.
		/// </summary>
		static public void SetFlipXWithLocalAngleY(this Transform thiz, bool flip) { SetLocalAngleY(thiz, flip == false ? 180f : 0f); }
		static public void AddLocalAngle(this Transform thiz, float angle) { var angles = thiz.localEulerAngles; angles.z += angle; thiz.localEulerAngles = angles; }

		static public void SetLocalScaleX(this Transform thiz, float value) { var scale = thiz.localScale; scale.x = value; thiz.localScale = scale; }
		static public void SetLocalScaleY(this Transform thiz, float y) { var scale = thiz.localScale; scale.y = y; thiz.localScale = scale; }
		static public void SetLocalScale(this Transform thiz, float value) { thiz.localScale = new Vector3(value, value, value); }
		/// <summary>
		/// x and y come from value while the current z scale is kept.
		/// </summary>
		static public void SetLocalScale(this Transform thiz, Vector2 value) { thiz.localScale = value.To3(thiz.localScale.z); }
		static public void SetLocalScaleXY(this Transform thiz, float value) { thiz.localScale = new Vector3(value, value, thiz.localScale.z); }
		static public void SetLocalScale(this Transform thiz, float x, float y) { var scale = thiz.localScale; scale.x = x; scale.y = y; thiz.localScale = scale; }
		static public void SetLocalScale0(this Transform thiz) { thiz.localScale = Vector3.zero; }
		static public void SetLocalScale1(this Transform thiz) { thiz.localScale = Vector3.one; }

		static public SpriteRenderer CreateGO(this Sprite thiz, string name)
		{
			var sr = ObjectHelper.Instantiate<SpriteRenderer>(name);
			sr.sprite = thiz;
			return sr;
		}

		/// <summary>
		/// Width of the sprite's bounds in its local units, before any Transform scale.
		/// </summary>
		static public float BoundWidth(this Sprite thiz) { return thiz.bounds.size.x; }

		/// <summary>
		/// orthographicSize is half the view height, so this is half the width: size 5 at aspect
		/// 16:9 gives about 8.89.
		/// </summary>
		static public float OrthoWidth(this Camera thiz) { return thiz.orthographicSize * thiz.aspect; }
		static public float ProjectX(this Camera thiz, Camera dst, float value)
		{
			// The value goes through viewport space, so it keeps its relative place in the view; y
			// is fixed at 0 and only x is returned.
			var tmp = thiz.WorldToViewportPoint(new Vector2(value, 0));
			return dst.ViewportToWorldPoint(tmp).x;
		}
		static public float ProjectY(this Camera thiz, Camera dst, float value)
		{
			var tmp = thiz.WorldToViewportPoint(new Vector2(0, value));
			return dst.ViewportToWorldPoint(tmp).y;
		}
		/// <summary>
		/// The Vector2 widens with z 0 and the result drops z on return.
		/// </summary>
		static public Vector2 Project(this Camera thiz, Camera dst, Vector2 value)
		{
			var vp = thiz.WorldToViewportPoint(value);
			var vw = dst.ViewportToWorldPoint(vp);
			return vw;
		}

		static public Vector3 Project(this Camera thiz, Touch touch)
		{ return thiz.ScreenToWorldPoint(touch.position); }

		static public IEnumerable<Vector2> GetBeganTouchesInWorld(this Camera thiz)
		{
			// Only touches in the Began phase this frame are yielded, lazily as the caller
			// enumerates.
			foreach (var touch in Input.touches)
			{
				if (touch.phase != TouchPhase.Began)
					continue;

				yield return thiz.Project(touch);
			}
		}

		/// <summary>
		/// A count of 1 means only the base level, so anything else counts as mipmapped.
		/// </summary>
		static public bool IsMipMapEnabled(this Texture2D thiz) { return thiz.mipmapCount != 1; }
		static public bool IsMipMapEnabled(this Sprite thiz) { return thiz.texture.IsMipMapEnabled(); }

		/// <summary>
		/// Only alpha changes; the color is copied, edited and written back.
		/// </summary>
		static public void SetAlpha(this SpriteRenderer thiz, float value) { var color = thiz.color; color.a = value; thiz.color = color; }
	}
}
