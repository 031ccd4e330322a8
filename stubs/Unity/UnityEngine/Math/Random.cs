// Stand-in for Unity's UnityEngine.Random (backed by System.Random).
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random _random = new System.Random();

		/// <summary>
		/// Never returns 1 here; Unity's value can.
		/// </summary>
		public static float value => (float)_random.NextDouble();

		public static float Range(float min, float max) => min + (max - min) * value;

		public static int Range(int min, int max) => max <= min ? min : _random.Next(min, max);
	}
}
