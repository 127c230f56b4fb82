// Stand-in for Unity's UnityEngine.Object: the base of every engine object (name, destroyed-compares-equal-to-null,
// Destroy / DontDestroyOnLoad / Instantiate / FindObjectOfType).
using System;

namespace UnityEngine
{
	public class Object
	{
		internal string _name = "";
		internal bool _destroyed;
		internal bool _destroyQueued;
		internal bool _destroying;

		public string name
		{
			get
			{
				if (this is Component c && c._go != null) return c._go._name;
				return _name;
			}
			set
			{
				if (this is Component c && c._go != null) c._go._name = value;
				else _name = value;
			}
		}

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public override bool Equals(object other)
		{
			if (other == null) return IsNull(this);
			return other is Object o && this == o;
		}
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj, float t = 0f) => Lifecycle.Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => Lifecycle.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target) => SceneManagement.SceneManager.MarkDontDestroy(target);

		/// <summary>
		/// Only the one-argument overload exists here, while Unity also has overloads taking a
		/// parent, or a position and rotation.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original);

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject root in EngineHost.RootObjects())
			{
				if (!root.activeInHierarchy) continue;
				if (type == typeof(GameObject)) return root;
				Component c = root.FindInChildren(type, false);
				if (c != null) return c;
			}
			return null;
		}
	}
}
