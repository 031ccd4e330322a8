// Stand-in for Unity's UnityEngine.Object (names, ids, fake null, Destroy, Instantiate, FindObjectsOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;

		readonly int _instanceId = ++_nextId;
		string _name = "";
		internal bool _destroyed;

		public virtual string name
		{
			get => _name;
			set => _name = value;
		}

		public int GetInstanceID() => _instanceId;

		public override string ToString() => name + " (" + GetType().FullName + ")";

		public override bool Equals(object other) => other is Object o ? this == o : other == null && _destroyed;

		public override int GetHashCode() => _instanceId;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object obj) => Destroy(obj, 0f);

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			Engine.PendingDestroys.Add((obj, Time.time + t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if (target is GameObject go)
				go._dontDestroyOnLoad = true;
			else if (target is Component c)
				c.gameObject._dontDestroyOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (var go in Engine.Objects.ToArray())
			{
				if (go._destroyed || !go.activeInHierarchy)
					continue;
				if (go is T g)
					found.Add(g);
				foreach (var c in go._components)
					if (c is T t && !c._destroyed)
						found.Add(t);
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) => Instantiate<Object>(original);

		public static T Instantiate<T>(T original) where T : Object
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go)
				return (T)(Object)CloneHierarchy(go, out _);
			if (original is Component c)
			{
				CloneHierarchy(c.gameObject, out var map);
				return (T)map[c];
			}
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<Object, Object>());
			copy.name = original.name + "(Clone)";
			return (T)copy;
		}

		static GameObject CloneHierarchy(GameObject original, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>();
			var clone = CloneObjects(original, map);
			clone.name = original.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component c && !(c is Transform))
					CopyFields(c, pair.Value, map);
			var t = clone.transform;
			t._localPosition = original.transform.position;
			t._localRotation = original.transform.rotation;
			t._localScale = original.transform._localScale;
			Engine.Refresh(clone);
			return clone;
		}

		static GameObject CloneObjects(GameObject original, Dictionary<Object, Object> map)
		{
			var go = new GameObject(original.name);
			go._activeSelf = original._activeSelf;
			go.layer = original.layer;
			map[original] = go;
			var ot = original.transform;
			go.transform._localPosition = ot._localPosition;
			go.transform._localRotation = ot._localRotation;
			go.transform._localScale = ot._localScale;
			map[ot] = go.transform;
			foreach (var c in original._components)
			{
				if (c is Transform || c._destroyed)
					continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (var child in ot._children)
				CloneObjects(child.gameObject, map).transform.SetParentRaw(go.transform);
			return go;
		}

		static readonly Type[] _coreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (var type = from.GetType(); type != null && Array.IndexOf(_coreTypes, type) < 0; type = type.BaseType)
			{
				bool standIn = type.Assembly == typeof(Object).Assembly;
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!standIn && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !f.IsPublic && !f.GetCustomAttributes(true).Any(a => a.GetType().Name == "SerializeField")))
						continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		/// <summary>
		/// Plain class instances in fields come back as the same reference, so a clone shares them
		/// with the original, unlike Unity, whose Instantiate gives serializable nested classes
		/// their own copies.
		/// </summary>
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case Object o:
					return map.TryGetValue(o, out var mapped) ? mapped : o;
				case Array array:
					var newArray = (Array)array.Clone();
					for (int i = 0; i < newArray.Length; i++)
						newArray.SetValue(Remap(newArray.GetValue(i), map), i);
					return newArray;
				case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var newList = (IList)Activator.CreateInstance(value.GetType());
					foreach (var item in list)
						newList.Add(Remap(item, map));
					return newList;
				default:
					return value;
			}
		}
	}
}
