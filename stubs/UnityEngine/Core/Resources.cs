// Stand-in for Unity's UnityEngine.Resources: assets read from the Resources folder beside the program
// (EngineHost.resourcesPath): NAME.prefab -> GameObject template (see PrefabLoader), NAME.json / NAME.txt -> TextAsset,
// NAME.png / NAME.jpg -> Sprite or Texture2D (no pixels). Paths are case-insensitive as in Unity; an unknown name gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
		static readonly string[] PrefabExt = { ".prefab" };
		static readonly string[] TextExt = { ".json", ".txt", ".bytes" };
		static readonly string[] ImageExt = { ".png", ".jpg", ".jpeg" };

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			path = path.Replace('\\', '/').Trim('/');
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = (GameObject)LoadAs(path, PrefabExt, "prefab");
				if (go == null || type == typeof(GameObject)) return go;
				return go.GetComponent(type);
			}
			if (type == typeof(TextAsset)) return LoadAs(path, TextExt, "text");
			if (type == typeof(Sprite)) return LoadAs(path, ImageExt, "sprite");
			if (type == typeof(Texture2D) || type == typeof(Texture)) return LoadAs(path, ImageExt, "texture");
			if (type == typeof(Object))
				return LoadAs(path, PrefabExt, "prefab") ?? LoadAs(path, TextExt, "text") ?? LoadAs(path, ImageExt, "texture");
			// Any other asset type gives null in this stub, unlike Unity, whose Resources.Load
			// also loads types such as AudioClip or Material from the Resources folder.
			return null;
		}

		// every asset of type T in the folder and its sub-folders
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = ResolveDirectory((path ?? "").Replace('\\', '/').Trim('/'));
			if (dir == null) return new T[0];
			List<T> list = new List<T>();
			string rootDir = Path.GetFullPath(EngineHost.resourcesPath);
			foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
			{
				string rel = Path.GetRelativePath(rootDir, file).Replace('\\', '/');
				string assetPath = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
				Object asset = Load(assetPath, typeof(T));
				if (asset is T t && !list.Contains(t)) list.Add(t);
			}
			return list.ToArray();
		}

		static Object LoadAs(string path, string[] extensions, string kind)
		{
			string key = kind + ":" + path.ToLowerInvariant();
			if (_cache.TryGetValue(key, out Object cached) && cached) return cached;
			string file = ResolveFile(path, extensions);
			if (file == null) return null;
			string name = Path.GetFileNameWithoutExtension(file);
			Object asset;
			switch (kind)
			{
				case "prefab":
					asset = PrefabLoader.Load(file, name);
					break;
				case "text":
					asset = new TextAsset(File.ReadAllBytes(file)) { _name = name };
					break;
				default:
					Texture2D tex = new Texture2D(0, 0) { _name = name };
					tex.LoadImage(File.ReadAllBytes(file));
					asset = kind == "texture" ? (Object)tex : new Sprite { _name = name };
					break;
			}
			if (asset != null) _cache[key] = asset;
			return asset;
		}

		//PATHS
		static string ResolveFile(string path, string[] extensions)
		{
			int slash = path.LastIndexOf('/');
			string dir = ResolveDirectory(slash < 0 ? "" : path.Substring(0, slash));
			if (dir == null) return null;
			string leaf = slash < 0 ? path : path.Substring(slash + 1);
			foreach (string ext in extensions)
			{
				string exact = Path.Combine(dir, leaf + ext);
				if (File.Exists(exact)) return exact;
			}
			foreach (string ext in extensions)
				foreach (string f in Directory.GetFiles(dir))
					if (string.Equals(Path.GetFileName(f), leaf + ext, StringComparison.OrdinalIgnoreCase)) return f;
			return null;
		}

		static string ResolveDirectory(string relative)
		{
			string dir = EngineHost.resourcesPath;
			if (!Directory.Exists(dir)) return null;
			if (relative.Length == 0) return dir;
			foreach (string part in relative.Split('/'))
			{
				string next = Path.Combine(dir, part);
				if (!Directory.Exists(next))
				{
					next = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
					if (next == null) return null;
				}
				dir = next;
			}
			return dir;
		}

		internal static void ClearCache() => _cache.Clear();
	}
}
