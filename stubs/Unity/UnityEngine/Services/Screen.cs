// Stand-in for Unity's UnityEngine.Screen (a fixed portrait phone screen; settings kept in fields).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 1080;
		public static int height => 1920;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static bool autorotateToPortrait = true;
		public static bool autorotateToLandscapeLeft;
		public static bool autorotateToLandscapeRight;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
	}

	public static class SleepTimeout
	{
		public const int SystemSetting = -2;
	}
}
