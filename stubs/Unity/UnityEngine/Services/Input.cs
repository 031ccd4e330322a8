// Stand-in for Unity's UnityEngine.Input (no touch screen, mouse or keyboard: nothing is ever pressed).
namespace UnityEngine
{
	/// <summary>
	/// Every query reports an idle device: no touch or mouse support, zero touches, the mouse at
	/// the origin, and no button or key ever down or released. Code that reads input therefore
	/// never sees a press.
	/// </summary>
	public static class Input
	{
		public static bool touchSupported => false;
		public static int touchCount => 0;
		public static Touch[] touches => new Touch[0];
		public static bool mousePresent => false;
		public static Vector3 mousePosition => Vector3.zero;

		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
		public static bool GetKeyDown(KeyCode key) => false;
		public static bool GetKeyUp(KeyCode key) => false;
	}

	public struct Touch
	{
		public Vector2 position { get; }
		public TouchPhase phase { get; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Ended,
		Canceled,
	}

	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
	}
}
