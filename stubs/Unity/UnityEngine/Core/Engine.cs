// Not Unity's API: the frame loop that Unity's player runs (object lists, messages, coroutines, Invoke, deferred Destroy), driven by the example and the tests.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame advances game time by exactly this step, multiplied by timeScale; Unity
		/// measures the real time between frames instead.
		/// </summary>
		const float _frameDeltaTime = 1f / 30f;
		public static bool RealTime;
		public static event Action AfterUpdate;

		internal struct PendingInvoke
		{
			public MonoBehaviour Owner;
			public MethodInfo Method;
			public double Due;
		}

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		internal static readonly List<PendingInvoke> Invokes = new List<PendingInvoke>();
		internal static readonly List<(Object obj, float due)> PendingDestroys = new List<(Object, float)>();
		internal static double Now;
		internal static double UnscaledNow;
		internal static bool InFrame;
		internal static string PendingScene;

		static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			if (_methods.TryGetValue(key, out var found))
				return found;
			for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount);
			return _methods[key] = found;
		}

		internal static void Send(MonoBehaviour target, string message, params object[] args)
		{
			var method = FindMethod(target.GetType(), message, args.Length);
			if (method != null)
				Call(target, method, args);
		}

		static void Call(MonoBehaviour target, MethodInfo method, object[] args)
		{
			try
			{
				var result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (result is System.Collections.IEnumerator routine)
					target.StartCoroutine(routine);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static void Refresh(GameObject go)
		{
			if (!go.activeInHierarchy)
				StopCoroutines(go);
			foreach (var c in go._components.ToArray())
				if (c is MonoBehaviour mb)
					mb.UpdateState();
			foreach (var child in go.transform._children.ToArray())
				Refresh(child.gameObject);
		}

		static void StopCoroutines(GameObject go)
		{
			foreach (var c in Coroutines)
				if (c._owner._gameObject == go)
					c._done = true;
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			switch (obj)
			{
				case GameObject go:
					var all = new List<GameObject>();
					Collect(go, all);
					foreach (var g in all)
						foreach (var mb in g._components.OfType<MonoBehaviour>().ToArray())
							if (mb._onEnableCalled)
							{
								mb._onEnableCalled = false;
								Send(mb, "OnDisable");
							}
					foreach (var g in all)
					{
						StopCoroutines(g);
						foreach (var c in g._components.ToArray())
							DestroyComponent(c);
						g._destroyed = true;
						Objects.Remove(g);
					}
					go.transform.SetParentRaw(null);
					break;
				case Transform _:
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					break;
				case Component c:
					c._gameObject._components.Remove(c);
					DestroyComponent(c);
					break;
				default:
					obj._destroyed = true;
					break;
			}
		}

		static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (var child in go.transform._children)
				Collect(child.gameObject, all);
		}

		static void DestroyComponent(Component c)
		{
			if (c._destroyed)
				return;
			if (c is MonoBehaviour mb)
			{
				if (mb._onEnableCalled)
				{
					mb._onEnableCalled = false;
					Send(mb, "OnDisable");
				}
				foreach (var co in Coroutines)
					if (co._owner == mb)
						co._done = true;
				Invokes.RemoveAll(i => i.Owner == mb);
				if (mb._awoken)
					Send(mb, "OnDestroy");
				Behaviours.Remove(mb);
			}
			c._destroyed = true;
		}

		static void ForEachRunning(string message)
		{
			foreach (var mb in Behaviours.ToArray())
				if (mb._started && mb._onEnableCalled && !mb._destroyed)
					Send(mb, message);
		}

		public static void Step()
		{
			var watch = Stopwatch.StartNew();
			InFrame = true;
			try
			{
				Time.unscaledDeltaTime = _frameDeltaTime;
				Time.deltaTime = _frameDeltaTime * Time.timeScale;
				UnscaledNow += Time.unscaledDeltaTime;
				Now += Time.deltaTime;
				Time.unscaledTime = (float)UnscaledNow;
				Time.time = (float)Now;
				Time.frameCount++;

				foreach (var mb in Behaviours.ToArray())
					if (!mb._started && mb._onEnableCalled && !mb._destroyed)
					{
						mb._started = true;
						Send(mb, "Start");
					}
				// FixedUpdate runs exactly once per Step here; Unity runs it on its own fixed
				// timestep, which can be zero or several times in one frame.
				ForEachRunning("FixedUpdate");
				ForEachRunning("Update");

				Coroutines.RemoveAll(c => c._done);
				foreach (var c in Coroutines.ToArray())
					if (c.Ready())
						c.Resume();

				var due = Invokes.Where(i => i.Due <= Now + 1e-5).ToArray();
				Invokes.RemoveAll(i => i.Due <= Now + 1e-5);
				foreach (var i in due)
					if (!i.Owner._destroyed)
						Call(i.Owner, i.Method, Array.Empty<object>());

				try
				{
					AfterUpdate?.Invoke();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				ForEachRunning("LateUpdate");

				foreach (var c in Coroutines.ToArray())
					if (c._endOfFrame && !c._done)
						c.Resume();
				Coroutines.RemoveAll(c => c._done);

				for (int pass = 0; pass < 10; pass++)
				{
					var destroys = PendingDestroys.Where(d => d.due <= Time.time + 1e-5f).ToArray();
					if (destroys.Length == 0)
						break;
					PendingDestroys.RemoveAll(d => d.due <= Time.time + 1e-5f);
					foreach (var d in destroys)
						DestroyNow(d.obj);
				}

				if (PendingScene != null)
				{
					var scene = PendingScene;
					PendingScene = null;
					SceneManager.LoadNow(scene);
				}
			}
			finally
			{
				InFrame = false;
			}
			if (RealTime)
			{
				var rest = TimeSpan.FromSeconds(_frameDeltaTime) - watch.Elapsed;
				if (rest > TimeSpan.Zero)
					Thread.Sleep(rest);
			}
		}

		public static void RunFor(float seconds)
		{
			var end = UnscaledNow + seconds - 1e-5;
			while (UnscaledNow < end)
				Step();
		}

		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			var end = UnscaledNow + maxSeconds - 1e-5;
			while (!condition() && UnscaledNow < end)
			{
				Step();
				Thread.Sleep(1);
			}
			return condition();
		}

		public static void Quit()
		{
			foreach (var mb in Behaviours.ToArray())
				if (mb._awoken && !mb._destroyed)
					Send(mb, "OnApplicationQuit");
			foreach (var go in Objects.ToArray())
				if (go.transform._parent == null)
					DestroyNow(go);
		}

		public static void Reset()
		{
			foreach (var go in Objects.ToArray())
			{
				var root = go.transform;
				while (root._parent != null)
					root = root._parent;
				if (root.gameObject._dontDestroyOnLoad)
					continue;
				go._destroyed = true;
				foreach (var c in go._components)
					c._destroyed = true;
				Objects.Remove(go);
			}
			Behaviours.RemoveAll(b => b._destroyed);
			Coroutines.RemoveAll(c => c._owner._destroyed);
			Invokes.RemoveAll(i => i.Owner._destroyed);
			PendingDestroys.Clear();
			PendingScene = null;
			SceneManager.Reset();
			Time.timeScale = 1f;
		}
	}
}
