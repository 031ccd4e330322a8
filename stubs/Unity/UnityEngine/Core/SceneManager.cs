// Stand-in for Unity's UnityEngine.SceneManagement (scene loading with no scene content: ends the objects not kept by DontDestroyOnLoad).
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single
	}

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static Scene _active = new Scene { name = "" };

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => _active;

		public static void LoadScene(string sceneName)
		{
			if (Engine.InFrame)
				Engine.PendingScene = sceneName;
			else
				LoadNow(sceneName);
		}

		internal static void Reset()
		{
			_active = new Scene { name = "" };
		}

		/// <summary>
		/// Builds no scene content, unlike Unity: only unkept root objects are destroyed before
		/// sceneLoaded is raised.
		/// </summary>
		internal static void LoadNow(string sceneName)
		{
			foreach (var go in Engine.Objects.ToArray())
				if (go.transform._parent == null && !go._dontDestroyOnLoad)
					Engine.DestroyNow(go);
			_active = new Scene { name = sceneName };
			sceneLoaded?.Invoke(_active, LoadSceneMode.Single);
		}
	}
}
