// Stand-in for Unity's immediate-mode GUILayout, GUIStyle and friends (nothing is drawn; buttons are never clicked).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Nothing is drawn and no input arrives. Button always returns false, Toggle and TextField
	/// hand back the value they were given, and Width returns an empty option that carries no
	/// width.
	/// </summary>
	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) => false;
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
		public static string TextField(string text, params GUILayoutOption[] options) => text;
		public static GUILayoutOption Width(float width) => new GUILayoutOption();

		public class HorizontalScope : IDisposable
		{
			public HorizontalScope(params GUILayoutOption[] options) { }
			public void Dispose() { }
		}
	}

	public sealed class GUILayoutOption
	{
	}

	public class GUIStyle
	{
		public FontStyle fontStyle;
		public GUIStyleState normal { get; } = new GUIStyleState();
	}

	public class GUIStyleState
	{
		public Color textColor;
	}
}
