// Stand-in for Unity's UnityEngine.Camera (an orthographic camera looking along its transform's forward axis).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float? _aspect;

		public float orthographicSize = 5f;
		public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

		/// <summary>
		/// Takes the first enabled camera without checking the MainCamera tag that Unity requires.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (var camera in FindObjectsOfType<Camera>())
					if (camera.enabled)
						return camera;
				return null;
			}
		}

		public float aspect
		{
			get => _aspect ?? (float)pixelWidth / pixelHeight;
			set => _aspect = value;
		}

		public void ResetAspect() => _aspect = null;

		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(local.x / (2f * orthographicSize * aspect) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			var local = new Vector3((position.x - 0.5f) * 2f * orthographicSize * aspect, (position.y - 0.5f) * 2f * orthographicSize, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);

		public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
	}
}
