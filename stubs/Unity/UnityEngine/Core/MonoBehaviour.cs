// Stand-in for Unity's UnityEngine.MonoBehaviour (messages, coroutines, Invoke).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _onEnableCalled;
		internal bool _started;

		internal void UpdateState()
		{
			if (_destroyed || _gameObject == null)
				return;
			if (!_awoken && _gameObject.activeInHierarchy)
			{
				_awoken = true;
				Engine.Send(this, "Awake");
			}
			bool on = _awoken && !_destroyed && enabled && _gameObject.activeInHierarchy;
			if (on && !_onEnableCalled)
			{
				_onEnableCalled = true;
				Engine.Send(this, "OnEnable");
			}
			else if (!on && _onEnableCalled)
			{
				_onEnableCalled = false;
				Engine.Send(this, "OnDisable");
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (_destroyed || _gameObject == null || !_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(this, routine);
			Engine.Coroutines.Add(coroutine);
			coroutine.Resume();
			return coroutine;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var c in Engine.Coroutines)
				if (c._owner == this && c._routine == routine)
					c._done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (var c in Engine.Coroutines)
				if (c._owner == this)
					c._done = true;
		}

		public void Invoke(string methodName, float time)
		{
			var method = Engine.FindMethod(GetType(), methodName, 0);
			if (method == null)
			{
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			Engine.Invokes.Add(new Engine.PendingInvoke { Owner = this, Method = method, Due = Engine.Now + time });
		}

		public void CancelInvoke() => Engine.Invokes.RemoveAll(i => i.Owner == this);
	}
}
