// Stand-in for Unity's UnityEngine.Transform (hierarchy and local/world TRS).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		public Vector3 localPosition
		{
			get => _localPosition;
			set => _localPosition = value;
		}

		public Quaternion localRotation
		{
			get => _localRotation;
			set => _localRotation = value;
		}

		public Vector3 localScale
		{
			get => _localScale;
			set => _localScale = value;
		}

		public Vector3 localEulerAngles
		{
			get => _localRotation.eulerAngles;
			set => _localRotation = Quaternion.Euler(value);
		}

		public Vector3 position
		{
			get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
			set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
			set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}

		public Vector3 eulerAngles
		{
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value);
		}

		/// <summary>
		/// Multiplies local scales up the chain and ignores rotation, unlike Unity, which takes it
		/// from the world matrix, so results differ for a child rotated within an unevenly scaled
		/// parent.
		/// </summary>
		public Vector3 lossyScale
		{
			get
			{
				if (_parent == null)
					return _localScale;
				return Vector3.Scale(_parent.lossyScale, _localScale);
			}
		}

		public Transform parent
		{
			get => _parent;
			set => SetParent(value);
		}

		public int childCount => _children.Count;

		public Transform GetChild(int index) => _children[index];

		/// <summary>
		/// Enumerates a copy of the children, so reparenting inside a foreach skips none, unlike
		/// Unity, whose enumerator indexes the live list.
		/// </summary>
		public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

		public void SetParent(Transform parent) => SetParent(parent, true);

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			for (var p = parent; p != null; p = p._parent)
				if (p == this)
				{
					Debug.LogError("Cannot set the parent of '" + name + "' to itself or one of its children.");
					return;
				}
			var worldPosition = position;
			var worldRotation = rotation;
			var worldScale = lossyScale;
			SetParentRaw(parent);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				if (parent != null)
				{
					var p = parent.lossyScale;
					_localScale = new Vector3(Div(worldScale.x, p.x), Div(worldScale.y, p.y), Div(worldScale.z, p.z));
				}
				else
					_localScale = worldScale;
			}
			Engine.Refresh(gameObject);
		}

		internal void SetParentRaw(Transform parent)
		{
			_parent?._children.Remove(this);
			_parent = parent;
			parent?._children.Add(this);
		}

		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				t = t._children.Find(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public Transform FindChild(string n) => Find(n);

		public Vector3 TransformPoint(Vector3 p)
		{
			var local = _localRotation * Vector3.Scale(p, _localScale) + _localPosition;
			return _parent == null ? local : _parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (_parent != null)
				p = _parent.InverseTransformPoint(p);
			var d = Quaternion.Inverse(_localRotation) * (p - _localPosition);
			return new Vector3(Div(d.x, _localScale.x), Div(d.y, _localScale.y), Div(d.z, _localScale.z));
		}

		public void Translate(Vector3 translation)
		{
			position += rotation * translation;
		}

		static float Div(float a, float b) => b == 0f ? 0f : a / b;
	}
}
