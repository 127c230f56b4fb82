// Part of the stand-in for Unity's prefab assets: reads a prefab written as JSON (root "active", "tag", "components" by full type
// name with field values, named "children" of the same shape) into a GameObject template, then fills the still-null public
// GameObject / Component / Sprite fields as an authored prefab would have them (see the engine contract).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class PrefabLoader
	{
		const int MaxFillDepth = 4;
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

		class Context
		{
			public string file;
			public GameObject root;
			public readonly List<(Component component, JsonElement values)> values = new List<(Component, JsonElement)>();
			public readonly List<(Component component, string member)> leftEmpty = new List<(Component, string)>();
		}

		internal static GameObject Load(string file, string name)
		{
			JsonDocument doc;
			try
			{
				doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
			}
			catch (JsonException e)
			{
				Debug.LogError("Prefab " + file + " is not valid JSON: " + e.Message);
				return null;
			}
			using (doc)
			{
				Context ctx = new Context { file = file };
				ctx.root = Build(doc.RootElement, name, null, ctx);
				foreach ((Component component, JsonElement values) in ctx.values)
					Populate(component, values, ctx);
				// A Unity prefab leaves a reference it does not assign null; this loader fills
				// such fields afterwards, once all JSON values are set, so a value written in the
				// file is never replaced.
				NullFill(ctx.root, ctx.leftEmpty);
				return ctx.root;
			}
		}

		//TREE
		static GameObject Build(JsonElement el, string name, GameObject parent, Context ctx)
		{
			GameObject go = new GameObject(name, true);
			if (parent != null)
			{
				go._transform._parent = parent._transform;
				parent._transform._children.Add(go._transform);
			}
			if (el.ValueKind != JsonValueKind.Object) return go;
			if (el.TryGetProperty("active", out JsonElement active) && (active.ValueKind == JsonValueKind.False || active.ValueKind == JsonValueKind.True))
				go._activeSelf = active.GetBoolean();
			if (el.TryGetProperty("tag", out JsonElement tag) && tag.ValueKind == JsonValueKind.String)
				go.tag = tag.GetString();
			if (el.TryGetProperty("components", out JsonElement comps) && comps.ValueKind == JsonValueKind.Object)
			{
				foreach (JsonProperty p in comps.EnumerateObject())
				{
					Type t = FindType(p.Name);
					if (t == null)
					{
						Debug.LogError("Prefab " + ctx.file + ": unknown component type " + p.Name);
						continue;
					}
					Component c = Lifecycle.AddComponent(go, t, false);
					if (c != null && p.Value.ValueKind == JsonValueKind.Object) ctx.values.Add((c, p.Value));
				}
			}
			if (el.TryGetProperty("children", out JsonElement children) && children.ValueKind == JsonValueKind.Object)
				foreach (JsonProperty p in children.EnumerateObject())
					Build(p.Value, p.Name, go, ctx);
			return go;
		}

		internal static Type FindType(string fullName)
		{
			lock (_types)
			{
				if (_types.TryGetValue(fullName, out Type t)) return t;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					t = a.GetType(fullName, false);
					if (t != null) break;
				}
				if (t != null) _types[fullName] = t;
				return t;
			}
		}

		//VALUES
		static void Populate(object target, JsonElement obj, Context ctx)
		{
			Type type = target.GetType();
			foreach (JsonProperty p in obj.EnumerateObject())
			{
				FieldInfo f = FindField(type, p.Name);
				PropertyInfo prop = f == null ? FindProperty(type, p.Name) : null;
				if (f == null && prop == null)
				{
					Debug.LogError("Prefab " + ctx.file + ": " + type.FullName + " has no member " + p.Name);
					continue;
				}
				Type memberType = f != null ? f.FieldType : prop.PropertyType;
				// an explicit null is a reference the prefab leaves empty: null-filling passes it by
				if (p.Value.ValueKind == JsonValueKind.Null && target is Component owner) ctx.leftEmpty.Add((owner, p.Name));
				try
				{
					object value = Convert(p.Value, memberType, ctx);
					if (f != null) f.SetValue(target, value);
					else prop.SetValue(target, value);
				}
				catch (Exception e)
				{
					Debug.LogError("Prefab " + ctx.file + ": cannot set " + type.FullName + "." + p.Name + ": " + e.Message);
				}
			}
		}

		static FieldInfo FindField(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, AnyInstance | BindingFlags.DeclaredOnly);
				if (f != null && !f.IsLiteral) return f;
			}
			return null;
		}

		static PropertyInfo FindProperty(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty(name, AnyInstance | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) return p;
			}
			return null;
		}

		static object Convert(JsonElement v, Type t, Context ctx)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			Type nullable = Nullable.GetUnderlyingType(t);
			if (nullable != null) t = nullable;

			if (v.ValueKind == JsonValueKind.String)
			{
				string s = v.GetString();
				if (s.StartsWith("@") && (typeof(Object).IsAssignableFrom(t) || t.IsInterface)) return Reference(s.Substring(1), t, ctx);
				if (t == typeof(string) || t == typeof(object)) return s;
				if (t == typeof(Sprite))
				{
					Sprite sprite = Resources.Load<Sprite>(s);
					if (sprite == null) Debug.LogWarning("Prefab " + ctx.file + ": no sprite " + s + " in Resources");
					return sprite;
				}
				if (t.IsEnum)
				{
					if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out long n)) return Enum.ToObject(t, n);
					return Enum.Parse(t, s, true);
				}
				if (t == typeof(Color))
				{
					if (!ColorUtility.TryParseHtmlString(s, out Color c)) throw new FormatException("bad colour " + s);
					return c;
				}
				if (t == typeof(bool)) return bool.Parse(s);
				if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
				throw new FormatException("a string cannot be a " + t.Name);
			}
			if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False)
			{
				if (t == typeof(bool) || t == typeof(object)) return v.GetBoolean();
				throw new FormatException("a bool cannot be a " + t.Name);
			}
			if (v.ValueKind == JsonValueKind.Number)
			{
				if (t.IsEnum) return Enum.ToObject(t, v.GetInt64());
				if (t == typeof(string)) return v.GetRawText();
				if (t == typeof(object)) return v.GetDouble();
				if (t == typeof(float)) return (float)v.GetDouble();
				if (t == typeof(double)) return v.GetDouble();
				if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
				throw new FormatException("a number cannot be a " + t.Name);
			}
			if (v.ValueKind == JsonValueKind.Array)
			{
				if (t == typeof(Vector2)) { float[] f = Floats(v, 2); return new Vector2(f[0], f[1]); }
				if (t == typeof(Vector3)) { float[] f = Floats(v, 3); return new Vector3(f[0], f[1], f[2]); }
				if (t == typeof(Color)) { float[] f = Floats(v, 4, 1f); return new Color(f[0], f[1], f[2], f[3]); }
				if (t.IsArray)
				{
					Type et = t.GetElementType();
					Array a = Array.CreateInstance(et, v.GetArrayLength());
					int i = 0;
					foreach (JsonElement e in v.EnumerateArray()) a.SetValue(Convert(e, et, ctx), i++);
					return a;
				}
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					Type et = t.GetGenericArguments()[0];
					IList list = (IList)Activator.CreateInstance(t);
					foreach (JsonElement e in v.EnumerateArray()) list.Add(Convert(e, et, ctx));
					return list;
				}
				throw new FormatException("an array cannot be a " + t.Name);
			}
			if (v.ValueKind == JsonValueKind.Object)
			{
				if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsPrimitive || t == typeof(string))
					throw new FormatException("an object cannot be a " + t.Name);
				object instance = Activator.CreateInstance(t, true);
				Populate(instance, v, ctx);
				return instance;
			}
			throw new FormatException("unexpected JSON " + v.ValueKind);
		}

		static float[] Floats(JsonElement v, int n, float fill = 0f)
		{
			float[] r = new float[n];
			for (int i = 0; i < n; i++) r[i] = fill;
			int k = 0;
			foreach (JsonElement e in v.EnumerateArray())
				if (k < n) r[k++] = (float)e.GetDouble();
			return r;
		}

		// "@" is the prefab root, "@a/b" a descendant; the GameObject or its component of the member's type
		static object Reference(string path, Type t, Context ctx)
		{
			Transform target = path.Length == 0 ? ctx.root._transform : ctx.root._transform.Find(path);
			if (target == null)
			{
				Debug.LogError("Prefab " + ctx.file + ": no object @" + path);
				return null;
			}
			GameObject go = target._go;
			if (t == typeof(GameObject) || t == typeof(Object)) return go;
			Component c = go.GetComponent(t);
			// Where a Unity prefab reference to a missing component would stay null, this adds the
			// component to the target.
			if (c == null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) c = Lifecycle.AddComponent(go, t, false);
			if (c == null) Debug.LogError("Prefab " + ctx.file + ": @" + path + " has no " + t.Name);
			return c;
		}

		//NULL-FILLING
		static void NullFill(GameObject root, List<(Component component, string member)> leftEmpty)
		{
			List<(Component component, int depth)> queue = new List<(Component, int)>();
			HashSet<Component> queued = new HashSet<Component>(ReferenceEqualityComparer.Instance);
			CollectComponents(root, queue, queued);
			for (int i = 0; i < queue.Count; i++)
				Fill(queue[i].component, queue[i].depth, queue, queued, leftEmpty);
		}

		static void CollectComponents(GameObject go, List<(Component, int)> queue, HashSet<Component> queued)
		{
			foreach (Component c in go._components)
				if (!(c is Transform) && queued.Add(c)) queue.Add((c, 0));
			foreach (Transform child in go._transform._children) CollectComponents(child._go, queue, queued);
		}

		static void Fill(Component c, int depth, List<(Component, int)> queue, HashSet<Component> queued, List<(Component component, string member)> leftEmpty)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (leftEmpty.Exists(e => ReferenceEquals(e.component, c) && e.member == f.Name)) continue;
				if (f.IsInitOnly || f.IsLiteral || Attribute.IsDefined(f, typeof(NonSerializedAttribute))) continue;
				if (!ReferenceEquals(f.GetValue(c), null)) continue;
				Type ft = f.FieldType;
				if (SerializedDefault(f, ft, c)) continue;
				if (Attribute.IsDefined(f, typeof(HideInInspector))) continue;
				bool isGameObject = ft == typeof(GameObject);
				bool isComponent = typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract;
				if (ft == typeof(Sprite))
				{
					// Unity leaves an unassigned Sprite null; here the field gets a new Sprite
					// named after it.
					f.SetValue(c, new Sprite { _name = f.Name });
					continue;
				}
				if (!isGameObject && !isComponent) continue;

				GameObject owner = c._go;
				// For a null field named panel, a child called panel is used (exact name first,
				// then ignoring case); failing that, a non-Transform component field takes the
				// first matching component on the owner or an ancestor, other than this one, and
				// only then is a child panel created.
				Transform child = NamedChild(owner, f.Name);
				if (child == null && isComponent && !typeof(Transform).IsAssignableFrom(ft))
				{
					Component up = null;
					for (Transform t = owner._transform; t != null && up == null; t = t._parent)
						foreach (Component held in t._go._components)
							if (held != c && ft.IsInstanceOfType(held)) { up = held; break; }
					if (up != null)
					{
						f.SetValue(c, up);
						continue;
					}
				}
				if (child == null)
				{
					// Queued components start at depth 0 and ones added here sit one deeper, so a
					// component at depth 4 makes no new child or component and such a field stays
					// null.
					if (depth + 1 > MaxFillDepth) continue;
					GameObject made = new GameObject(f.Name, true);
					made._transform._parent = owner._transform;
					owner._transform._children.Add(made._transform);
					child = made._transform;
				}
				if (isGameObject)
				{
					f.SetValue(c, child._go);
					continue;
				}
				Component target = child._go.GetComponent(ft);
				if (target == null)
				{
					if (depth + 1 > MaxFillDepth) continue;
					target = Lifecycle.AddComponent(child._go, ft, false);
					// Every component on the child not queued yet goes in the queue, so the loop
					// in NullFill fills their fields too.
					foreach (Component added in child._go._components)
						if (!(added is Transform) && queued.Add(added)) queue.Add((added, depth + 1));
				}
				f.SetValue(c, target);
			}
		}

		// a child named after the field (exact name first, then ignoring case)
		static Transform NamedChild(GameObject go, string name)
		{
			foreach (Transform t in go._transform._children)
				if (t._go._name == name) return t;
			foreach (Transform t in go._transform._children)
				if (string.Equals(t._go._name, name, StringComparison.OrdinalIgnoreCase)) return t;
			return null;
		}

		// Unity's serializer never leaves a serialized string, array, list, UnityEvent or serializable class null
		static bool SerializedDefault(FieldInfo f, Type ft, Component c)
		{
			object value = DefaultFor(ft, 0);
			if (value == null) return false;
			f.SetValue(c, value);
			return true;
		}

		// the default the serializer gives a member of that type; a serializable class gets its own members' defaults too
		static object DefaultFor(Type ft, int depth)
		{
			if (ft == typeof(string)) return "";
			if (ft.IsArray && ft.GetArrayRank() == 1) return Array.CreateInstance(ft.GetElementType(), 0);
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
			if (!ft.IsAbstract && Cloner.IsUnityEvent(ft)) return Activator.CreateInstance(ft, true);
			if (ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
				&& Attribute.IsDefined(ft, typeof(SerializableAttribute)) && ft.Assembly != typeof(object).Assembly && ft.GetConstructor(Type.EmptyTypes) != null
				&& depth < 7)
			{
				object value = Activator.CreateInstance(ft);
				foreach (FieldInfo f in ft.GetFields(BindingFlags.Instance | BindingFlags.Public))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && f.GetValue(value) == null)
						f.SetValue(value, DefaultFor(f.FieldType, depth + 1));
				return value;
			}
			return null;
		}
	}
}
