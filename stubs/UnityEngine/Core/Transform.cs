// Stand-in for Unity's UnityEngine.Transform and UnityEngine.RectTransform: the parent/child tree of GameObjects with plain
// position / rotation / scale maths (world = parent world + parent rotation * (parent scale * local)). Every GameObject's
// transform is a RectTransform (simplification).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition = Vector3.zero;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		internal Transform() { }

		//TREE
		public Transform parent => _parent;
		public int childCount => _children.Count;
		public Transform GetChild(int index)
		{
			if (index < 0 || index >= _children.Count) throw new UnityException("Transform child out of bounds");
			return _children[index];
		}

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) => Lifecycle.SetParent(this, p, worldPositionStays);

		public Transform Find(string n)
		{
			if (n == null) return null;
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t._children)
					if (c._go._name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string n) => Find(n);

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t._parent)
				if (t == p) return true;
			return false;
		}

		public void SetSiblingIndex(int index)
		{
			if (_parent == null) { EngineHost.MoveRoot(_go, index); return; }
			List<Transform> s = _parent._children;
			s.Remove(this);
			s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
		}
		public void SetAsFirstSibling() => SetSiblingIndex(0);

		public IEnumerator GetEnumerator() => new List<Transform>(_children).GetEnumerator();

		//LOCAL
		public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
		public Quaternion localRotation { get => _localRotation; set => _localRotation = value.Normalized(); }
		public Vector3 localScale { get => _localScale; set => _localScale = value; }

		//WORLD
		public Vector3 position
		{
			get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
			set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
			set => _localRotation = (_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value).Normalized();
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		/// <summary>
		/// Here the scales multiply axis by axis and rotations are ignored, so under a rotated
		/// parent with a non-uniform scale the result can differ from Unity's lossyScale, which
		/// takes the parent rotations into account.
		/// </summary>
		public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 inParent = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
			return _parent == null ? inParent : _parent.TransformPoint(inParent);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(_localRotation) * (inParent - _localPosition);
			return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		//MOVES
		public void Translate(Vector3 translation) => Translate(translation, Space.Self);
		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World) position += translation;
			else position += TransformDirection(translation);
		}
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = _localRotation * q;
			else rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude < 1e-12f) return;
			rotation = Quaternion.LookRotation(d, worldUp);
		}
	}

	public sealed class RectTransform : Transform
	{
		internal Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
		internal Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
		internal Vector2 _sizeDelta = new Vector2(100f, 100f);
		internal Vector2 _pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform() { }

		// the anchored position is kept as the x/y of the local position
		public Vector2 anchoredPosition
		{
			// In Unity the anchored position is the pivot's offset from the anchor reference point
			// inside the parent's rect, so it matches this value only when that reference point
			// sits at the parent's local origin.
			get => new Vector2(_localPosition.x, _localPosition.y);
			set => _localPosition = new Vector3(value.x, value.y, _localPosition.z);
		}
		public Vector2 anchorMin { get => _anchorMin; set => _anchorMin = value; }
		public Vector2 anchorMax { get => _anchorMax; set => _anchorMax = value; }
		public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }

		public Vector2 offsetMin
		{
			get => anchoredPosition - Vector2.Scale(_sizeDelta, _pivot);
			set
			{
				Vector2 d = value - offsetMin;
				_sizeDelta -= d;
				anchoredPosition += Vector2.Scale(d, Vector2.one - _pivot);
			}
		}
		public Vector2 offsetMax
		{
			get => anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot);
			set
			{
				Vector2 d = value - offsetMax;
				_sizeDelta += d;
				anchoredPosition += Vector2.Scale(d, _pivot);
			}
		}

		// size = the parent's size over the anchor span + sizeDelta; a root stretches over the screen
		internal Vector2 size
		{
			get
			{
				// a root canvas is a screen-space canvas: it takes the screen's size
				if (_parent == null && GetComponent<Canvas>() != null) return new Vector2(Screen.width, Screen.height);
				Vector2 span = _anchorMax - _anchorMin;
				if (span.x == 0f && span.y == 0f) return _sizeDelta;
				Vector2 parentSize = _parent is RectTransform p ? p.size : new Vector2(Screen.width, Screen.height);
				return Vector2.Scale(parentSize, span) + _sizeDelta;
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 s = size;
				return new Rect(-_pivot.x * s.x, -_pivot.y * s.y, s.x, s.y);
			}
		}
	}
}
