/*
 * Unity helpers for uniform vectors, angle wrapping and interpolation, converting angles to
 * direction vectors, loading sprites with error logging, and checking touch or mouse-click input.
 */
using UnityEngine;
namespace Solitaire {
	public static class UnityHelper {
		public static Vector2 Uniform2(float value) {
			return new Vector2(value, value);
		}
		public static Vector3 Uniform3(float value) {
			return new Vector3(value, value, value);
		}

		public static float WrapDeg(float deg) {
			// The inner % can be negative, so adding 360 and wrapping again gives [0, 360), e.g.
			// -30 becomes 330.
			return (deg % 360.0f + 360.0f) % 360.0f;
		}
		static float Deg(float v) { return v * Mathf.Rad2Deg; }
		public static float LerpAngleAsRad(this float a, float b, float t) {
			// Converts to degrees so Mathf.LerpAngle can take the shortest path around the circle,
			// then converts the result back to radians.
			return Mathf.Deg2Rad * Mathf.LerpAngle(Deg(a), Deg(b), t);
		}

		public static bool CheckDirectionRightByDeg(this float deg) {
			// 90~270 = left, 270~90 = right
			float a = WrapDeg(deg);
			// Exactly 90 counts as right and exactly 270 counts as left.
			return a <= 90f || a > 270f;
		}
		public static Vector2 RadTo2(this float value) {
			return new Vector2(Mathf.Cos(value), Mathf.Sin(value));
		}

		public static Vector2 DegTo2(float value) {
			return RadTo2(value*Mathf.Deg2Rad);
		}


		public static Sprite LoadSprite(string path) {
			Sprite ret = Resources.Load<Sprite>(path);
			if(ret == null) {
				// Logs the failure but still returns null, so callers must handle a missing
				// sprite.
				Debug.LogError("sprite not found: " + path);
			}
			return ret;
		}
		public static bool HasTouch() {
			if(Input.touchSupported) {
				return 0 < Input.touchCount;
			}
			else {
				// On devices without touch support, a left mouse press in this frame counts as a
				// touch.
				return Input.GetMouseButtonDown(0);
			}
		}
	}
}
