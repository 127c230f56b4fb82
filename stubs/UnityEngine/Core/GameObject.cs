// Stand-in for Unity's UnityEngine.GameObject: a named node holding components and a (Rect)Transform, with active state,
// component look-ups and Find by name or path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal RectTransform _transform;
		internal bool _activeSelf = true;
		internal bool _template;          // a prefab asset held by Resources: not in any scene, gets no messages
		internal string _sceneName;       // meaningful on root objects
		string _tag = "Untagged";

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool template)
		{
			_name = name ?? "";
			_template = template;
			// Every object gets a RectTransform here, even one made with new GameObject. In Unity
			// such an object gets a plain Transform, so a test like transform is RectTransform is
			// always true in this stub.
			_transform = new RectTransform();
			_transform._go = this;
			_components.Add(_transform);
			if (!template) EngineHost.AddRoot(this, SceneManagement.SceneManager.activeSceneName);
		}

		public Transform transform => _transform;
		public GameObject gameObject => this;
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t._parent)
					if (!t._go._activeSelf) return false;
				return true;
			}
		}
		/// <summary>
		/// Any string is accepted here. Unity throws a UnityException when the tag is not defined
		/// in its tag list. FindGameObjectsWithTag here simply returns an empty array for such a
		/// tag, where Unity would also throw.
		/// </summary>
		public string tag { get => _tag; set => _tag = value ?? "Untagged"; }
		/// <summary>
		/// This is a plain auto-property with no range check. Unity logs an error for a layer
		/// outside 0 to 31 and does not set it.
		/// </summary>
		public int layer { get; set; }

		internal bool live => !_template && !_destroyed;
		internal GameObject root
		{
			get
			{
				Transform t = _transform;
				while (t._parent != null) t = t._parent;
				return t._go;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			bool now = activeInHierarchy;
			if (was != now && live) Lifecycle.HierarchyActiveChanged(this, now);
		}

		//COMPONENTS
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType) => Lifecycle.AddComponent(this, componentType, true);

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in _components)
				if (!c._destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in _components)
				if (!c._destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)FindInChildren(typeof(T), includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}
		/// <summary>
		/// This walks up through inactive objects too. Unity's GetComponentInParent without
		/// includeInactive only returns components on active GameObjects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; t != null; t = t._parent)
			{
				Component c = t._go.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		internal Component FindInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in _transform._children)
			{
				if (!includeInactive && !child._go._activeSelf) continue;
				c = child._go.FindInChildren(type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}

		void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in _components)
				if (!c._destroyed && c is T t) list.Add(t);
			foreach (Transform child in _transform._children)
			{
				if (!includeInactive && !child._go._activeSelf) continue;
				child._go.CollectInChildren(list, includeInactive);
			}
		}

		//FIND
		// Active objects in the loaded scenes. "a/b" matches an object b whose parent is a; a leading "/" anchors at a root.
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool anchored = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			GameObject found = null;
			foreach (GameObject root in EngineHost.RootObjects())
			{
				found = FindIn(root, parts, anchored);
				if (found != null) break;
			}
			return found;
		}

		static GameObject FindIn(GameObject go, string[] parts, bool anchored)
		{
			if (!go._activeSelf) return null;
			if (go._name == parts[parts.Length - 1] && PathMatches(go, parts, anchored)) return go;
			foreach (Transform child in go._transform._children)
			{
				GameObject f = FindIn(child._go, parts, anchored);
				if (f != null) return f;
			}
			return null;
		}

		static bool PathMatches(GameObject go, string[] parts, bool anchored)
		{
			Transform t = go._transform;
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if (t == null || t._go._name != parts[i]) return false;
				t = t._parent;
			}
			return !anchored || t == null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in EngineHost.RootObjects()) CollectTagged(root, tag, list);
			return list.ToArray();
		}

		static void CollectTagged(GameObject go, string tag, List<GameObject> list)
		{
			if (!go._activeSelf) return;
			if (go._tag == tag) list.Add(go);
			foreach (Transform child in go._transform._children) CollectTagged(child._go, tag, list);
		}
	}
}
