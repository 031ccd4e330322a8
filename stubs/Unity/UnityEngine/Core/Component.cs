// Stand-in for Unity's UnityEngine.Component (a part attached to a GameObject).
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject => _gameObject;
		public Transform transform => _gameObject?.transform;

		public override string name
		{
			get => _gameObject != null ? _gameObject.name : base.name;
			set
			{
				if (_gameObject != null)
					_gameObject.name = value;
				else
					base.name = value;
			}
		}

		public T GetComponent<T>() => _gameObject.GetComponent<T>();

		public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
	}
}
