/*
 * Lazily creates a single persistent GameObject hosting T on first access to Inst, and refuses to
 * create one once the singleton has been destroyed.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _inst;
	static bool _isInstantiating;

	protected static bool ApplicationIsQuitting { get; private set; }

	public static T Inst
	{
		get
		{
			if (ApplicationIsQuitting)
			{
				Debug.LogWarning("[Singleton] Instance '" + typeof(T) + "' already destroyed on application quit." +
								 " Won't create again - returning null.");
				return null;
			}

			// ReferenceEquals skips Unity's overloaded null check, so this creates an instance
			// only when none has been assigned yet.
			if (ReferenceEquals(_inst, null))
			{
				_isInstantiating = true;

				var instGO = new GameObject();
				_inst = instGO.AddComponent<T>();

				DontDestroyOnLoad(instGO);

				_isInstantiating = false;
			}

			return _inst;
		}
	}

	void OnDestroy()
	{
		ApplicationIsQuitting = true;
	}
}
