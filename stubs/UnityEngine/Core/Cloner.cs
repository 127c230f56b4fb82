// Part of the stand-in for Unity's UnityEngine.Object.Instantiate: copies a whole GameObject tree (names, active state,
// tags, transforms, components and their fields), pointing references inside the copied tree at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly object Keep = new object();   // "leave the copy's own value"

		internal static Object Instantiate(Object original)
		{
			if (ReferenceEquals(original, null) || original._destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?._go;
			if (ReferenceEquals(source, null))
			{
				// an asset (Sprite, Texture, TextAsset): a shallow copy
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy._name = original.name + "(Clone)";
				copy._destroyQueued = false;
				copy._destroying = false;
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(source, null, map);
			root._name = source._name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);

			// the copy enters the active scene, then its active objects get Awake / OnEnable
			MakeLive(root);
			EngineHost.AddRoot(root, SceneManagement.SceneManager.activeSceneName);
			if (root._activeSelf) Lifecycle.HierarchyActiveChanged(root, true);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src._name, true);
			g._activeSelf = src._activeSelf;
			g.tag = src.tag;
			g.layer = src.layer;
			map[src] = g;

			RectTransform st = src._transform, dt = g._transform;
			dt._localPosition = st._localPosition;
			dt._localRotation = st._localRotation;
			dt._localScale = st._localScale;
			dt._anchorMin = st._anchorMin;
			dt._anchorMax = st._anchorMax;
			dt._sizeDelta = st._sizeDelta;
			dt._pivot = st._pivot;
			map[st] = dt;
			if (parent != null)
			{
				dt._parent = parent._transform;
				parent._transform._children.Add(dt);
			}

			foreach (Component c in src._components)
			{
				if (c is Transform || c._destroyed) continue;
				Component n = Lifecycle.Create(c.GetType(), g);
				if (n == null) continue;
				g._components.Add(n);
				if (c is Behaviour b) ((Behaviour)n)._enabled = b._enabled;
				map[c] = n;
			}
			foreach (Transform child in src._transform._children)
				if (!child._go._destroyed) CloneTree(child._go, g, map);
			return g;
		}

		static void MakeLive(GameObject go)
		{
			go._template = false;
			foreach (Component c in go._components)
				if (c is MonoBehaviour mb) Lifecycle.Register(mb);
			foreach (Transform child in go._transform._children) MakeLive(child._go);
		}

		// fields declared by the component's classes below the engine base classes
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(FieldFlags))
					CopyField(f, src, dst, map, 0);
		}

		static void CopyField(FieldInfo f, object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			if (f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) return;
			object value = CopyValue(f.GetValue(src), map, depth);
			if (ReferenceEquals(value, Keep)) return;
			f.SetValue(dst, value);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (IsUnityEvent(t)) return Activator.CreateInstance(t, true);
			if (v is Delegate) return Keep;
			if (v is Array a)
			{
				// Unity serializes no multi-dimensional array: the copy keeps its own (initializer's) value
				if (a.Rank != 1) return Keep;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = CopyValue(a.GetValue(i), map, depth + 1);
					copy.SetValue(ReferenceEquals(e, Keep) ? null : e, i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
				{
					object e = CopyValue(item, map, depth + 1);
					copy.Add(ReferenceEquals(e, Keep) ? null : e);
				}
				return copy;
			}
			// a serializable plain class is copied member by member (as Unity's serializer does, a few levels deep);
			// anything else (dictionaries, unserializable classes) is not copied: the copy keeps its own value
			if (!Attribute.IsDefined(t, typeof(SerializableAttribute)) || t.Assembly == typeof(object).Assembly || depth > 7) return Keep;
			object clone = RuntimeHelpers.GetUninitializedObject(t);
			for (Type c = t; c != null && c != typeof(object); c = c.BaseType)
				foreach (FieldInfo f in c.GetFields(FieldFlags))
				{
					if (f.IsLiteral) continue;
					object e = typeof(Delegate).IsAssignableFrom(f.FieldType) ? null : CopyValue(f.GetValue(v), map, depth + 1);
					f.SetValue(clone, ReferenceEquals(e, Keep) ? null : e);
				}
			return clone;
		}

		internal static bool IsUnityEvent(Type t)
		{
			for (; t != null; t = t.BaseType)
				if (t.FullName == "UnityEngine.Events.UnityEventBase") return true;
			return false;
		}
	}
}
