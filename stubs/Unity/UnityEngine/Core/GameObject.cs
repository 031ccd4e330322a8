// Stand-in for Unity's UnityEngine.GameObject (activation, components, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _dontDestroyOnLoad;

		public int layer { get; set; }
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.Objects.Add(this);
		}

		internal void Attach(Component c)
		{
			c._gameObject = this;
			_components.Add(c);
			if (c is MonoBehaviour mb)
				Engine.Behaviours.Add(mb);
		}

		public bool activeSelf => _activeSelf;

		public bool activeInHierarchy => !_destroyed && _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (_activeSelf == value || _destroyed)
				return;
			_activeSelf = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (c is MonoBehaviour mb)
				mb.UpdateState();
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in _components)
				if (c is T t && !c._destroyed)
					return t;
			return default;
		}

		public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();

		/// <summary>
		/// Matches the whole name only, so a name containing '/' is not walked as a hierarchy path
		/// here, unlike Unity's GameObject.Find.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (var go in Engine.Objects)
				if (!go._destroyed && go.activeInHierarchy && go.name == name)
					return go;
			return null;
		}
	}
}
