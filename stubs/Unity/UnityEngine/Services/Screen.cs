// Stand-in for Unity's UnityEngine.Screen (a portrait phone screen unless SetResolution changes it; settings kept in fields).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static bool autorotateToPortrait = true;
		public static bool autorotateToLandscapeLeft;
		public static bool autorotateToLandscapeRight;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;

		/// <summary>
		/// fullscreen is ignored, unlike Unity.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class SleepTimeout
	{
		public const int SystemSetting = -2;
	}
}
