// Part of the stand-in for the Unity player: the component life cycle (AddComponent, Awake / OnEnable / OnDisable /
// OnDestroy messages found by name, activation changes, re-parenting, Destroy at the end of the frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		[ThreadStatic] internal static GameObject _constructingFor;

		static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

		//MESSAGES
		// most-derived parameterless method of that name, any visibility, declared below MonoBehaviour
		internal static MethodInfo FindMessage(Type type, string name)
		{
			lock (_messages)
			{
				if (_messages.TryGetValue((type, name), out MethodInfo found)) return found;
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
						null, Type.EmptyTypes, null);
					if (found != null) break;
				}
				_messages[(type, name)] = found;
				return found;
			}
		}

		internal static bool HasMessage(MonoBehaviour mb, string name) => FindMessage(mb.GetType(), name) != null;

		// calls the message if the script has it; an exception is logged and the caller goes on
		internal static void Send(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMessage(mb.GetType(), name);
			if (m == null) return;
			// Any message whose method returns an IEnumerator is started as a coroutine below,
			// Awake and Update included. Unity runs only certain messages such as Start that way;
			// it does not treat Awake or Update as coroutines.
			object result;
			try
			{
				result = m.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return;
			}
			// a Start (or other message) written as a coroutine
			if (result is IEnumerator routine && !mb._destroyed) mb.StartCoroutine(routine);
		}

		//COMPONENTS
		internal static Component AddComponent(GameObject go, Type type, bool allowMessages)
		{
			if (ReferenceEquals(go, null) || go._destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed");
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsGenericTypeDefinition)
			{
				Debug.LogError("AddComponent: '" + type + "' is not a component type that can be added");
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type)) return go._transform;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (r != null && go.GetComponent(r) == null) AddComponent(go, r, allowMessages);
			Component c = Create(type, go);
			if (c == null) return null;
			go._components.Add(c);
			if (c is MonoBehaviour mb && go.live)
			{
				Register(mb);
				if (allowMessages && go.activeInHierarchy) Activate(mb);
			}
			return c;
		}

		internal static Component Create(Type type, GameObject go)
		{
			GameObject previous = _constructingFor;
			_constructingFor = go;
			try
			{
				Component c = (Component)Activator.CreateInstance(type, true);
				c._go = go;
				return c;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			finally
			{
				_constructingFor = previous;
			}
		}

		internal static void Register(MonoBehaviour mb)
		{
			if (mb._registered) return;
			mb._registered = true;
			EngineHost._behaviours.Add(mb);
		}

		//ACTIVATION
		// Awake (once) then OnEnable, for a script on an object active in the hierarchy
		internal static void Activate(MonoBehaviour mb)
		{
			if (mb._destroyed || !mb._go.live || !mb._go.activeInHierarchy) return;
			if (!mb._awoken)
			{
				mb._awoken = true;
				Send(mb, "Awake");
			}
			if (mb._destroyed || mb._destroying || !mb._go.activeInHierarchy) return;
			if (mb._enabled && !mb._enableCalled)
			{
				mb._enableCalled = true;
				Send(mb, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb._enableCalled) return;
			mb._enableCalled = false;
			Send(mb, "OnDisable");
		}

		// called when go's activeInHierarchy has changed to 'now'
		internal static void HierarchyActiveChanged(GameObject go, bool now)
		{
			List<GameObject> changed = new List<GameObject>();
			CollectChanged(go, changed);
			foreach (GameObject g in changed)
			{
				if (g._destroyed || g.activeInHierarchy != now) continue;
				foreach (Component c in g._components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb._destroyed) continue;
					if (now) Activate(mb);
					else if (!g.activeInHierarchy)
					{
						Disable(mb);
						Scheduler.StopAll(mb);
					}
				}
			}
		}

		// go and its descendants whose own active flag is set (the ones whose hierarchy state follows go's),
		// children before their parent: a parent's Awake sees what its children's Awake set up (as the game's
		// popup views expect of their PrefabInstance children)
		static void CollectChanged(GameObject go, List<GameObject> list)
		{
			foreach (Transform child in go._transform._children)
				if (child._go._activeSelf) CollectChanged(child._go, list);
			list.Add(go);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb._destroyed || mb._go == null || !mb._go.live || !mb._go.activeInHierarchy) return;
			if (mb._enabled) Activate(mb);
			else Disable(mb);
		}

		//PARENTING
		internal static void SetParent(Transform t, Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, t._parent)) return;
			if (!ReferenceEquals(p, null) && p.IsChildOf(t))
			{
				Debug.LogError("Cannot make '" + t.name + "' a child of its own descendant '" + p.name + "'");
				return;
			}
			GameObject go = t._go;
			Vector3 wp = t.position;
			Quaternion wr = t.rotation;
			Vector3 ws = t.lossyScale;
			bool wasActive = go.activeInHierarchy;
			string scene = go.root._sceneName;

			if (t._parent != null) t._parent._children.Remove(t);
			else if (!go._template) EngineHost.RemoveRoot(go);
			t._parent = p;
			if (p != null) p._children.Add(t);
			else if (!go._template) EngineHost.AddRoot(go, scene);

			if (worldPositionStays)
			{
				t.position = wp;
				t.rotation = wr;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				t._localScale = new Vector3(ps.x == 0f ? 0f : ws.x / ps.x, ps.y == 0f ? 0f : ws.y / ps.y, ps.z == 0f ? 0f : ws.z / ps.z);
			}
			bool nowActive = go.activeInHierarchy;
			if (go.live && wasActive != nowActive) HierarchyActiveChanged(go, nowActive);
		}

		//DESTROY
		internal static void Destroy(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null) || obj._destroyed || obj._destroyQueued) return;
			if (IsAsset(obj))
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss (" + obj.name + ")");
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead.");
				return;
			}
			if (delay > 0f)
			{
				EngineHost._delayedDestroys.Add((obj, Time.time + delay));
				return;
			}
			obj._destroyQueued = true;
			EngineHost._pendingDestroys.Add(obj);
		}

		static bool IsAsset(Object obj)
		{
			if (obj is GameObject g) return g._template;
			if (obj is Component c) return c._go != null && c._go._template;
			return false;
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj._destroyed || obj._destroying) return;
			if (obj is GameObject go) DestroyGameObject(go);
			else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead.");
			else if (obj is Component c) DestroyComponent(c);
			else obj._destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> subtree = new List<GameObject>();
			CollectAll(go, subtree);
			foreach (GameObject g in subtree) g._destroying = true;
			if (go.live)
			{
				foreach (GameObject g in subtree)
				{
					if (!g.activeInHierarchy) continue;
					foreach (Component c in g._components.ToArray())
						if (c is MonoBehaviour mb) Disable(mb);
				}
				foreach (GameObject g in subtree)
					foreach (Component c in g._components.ToArray())
						if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed)
						{
							mb._destroying = true;
							Send(mb, "OnDestroy");
						}
			}
			Transform t = go._transform;
			if (t._parent != null) t._parent._children.Remove(t);
			else if (!go._template) EngineHost.RemoveRoot(go);
			foreach (GameObject g in subtree)
			{
				foreach (Component c in g._components)
				{
					if (c is MonoBehaviour mb) Release(mb);
					c._destroyed = true;
				}
				g._destroyed = true;
			}
		}

		static void CollectAll(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go._transform._children) CollectAll(child._go, list);
		}

		static void DestroyComponent(Component c)
		{
			c._destroying = true;
			if (c is MonoBehaviour mb && c._go != null && c._go.live)
			{
				Disable(mb);
				if (mb._awoken) Send(mb, "OnDestroy");
				Release(mb);
			}
			c._go?._components.Remove(c);
			c._destroyed = true;
		}

		static void Release(MonoBehaviour mb)
		{
			Scheduler.StopAll(mb);
			Scheduler.CancelInvoke(mb);
			if (mb._registered)
			{
				mb._registered = false;
				EngineHost._behaviours.Remove(mb);
			}
		}
	}
}
