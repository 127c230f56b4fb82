// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour: a part attached to a GameObject, with look-ups
// delegated to its GameObject and (Behaviour) an enabled flag that raises OnEnable / OnDisable.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _go;

		public Component()
		{
			// lets a component's own constructor body already see its GameObject
			_go = Lifecycle._constructingFor;
		}

		public GameObject gameObject => _go;
		public Transform transform => _go?._transform;

		public T GetComponent<T>() => _go.GetComponent<T>();
		public T[] GetComponents<T>() => _go.GetComponents<T>();
		public T GetComponentInChildren<T>() => _go.GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => _go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb) Lifecycle.EnabledChanged(mb);
			}
		}

		public bool isActiveAndEnabled => _enabled && _go != null && _go.live && _go.activeInHierarchy;
	}
}
