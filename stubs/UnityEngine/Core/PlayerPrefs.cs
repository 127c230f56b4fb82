// Stand-in for Unity's UnityEngine.PlayerPrefs: typed key/value preferences kept in a JSON file
// (PlayerPrefs.json under Application.persistentDataPath), read on first use and written on every change and on Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";
		static Dictionary<string, (string type, string value)> _prefs;
		static string _loadedFrom;

		static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

		static Dictionary<string, (string type, string value)> Prefs
		{
			get
			{
				string path = FilePath;
				if (_prefs != null && _loadedFrom == path) return _prefs;
				_prefs = new Dictionary<string, (string, string)>();
				_loadedFrom = path;
				if (File.Exists(path))
				{
					try
					{
						using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
							foreach (JsonProperty p in doc.RootElement.EnumerateObject())
								_prefs[p.Name] = (p.Value.GetProperty("type").GetString(), p.Value.GetProperty("value").GetString());
					}
					catch (JsonException e)
					{
						Debug.LogWarning("PlayerPrefs file " + path + " is unreadable: " + e.Message);
					}
				}
				return _prefs;
			}
		}

		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue)
		{
			return Prefs.TryGetValue(key, out var v) && v.type == "int" ? int.Parse(v.value, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));

		public static bool HasKey(string key) => Prefs.ContainsKey(key);

		public static void Save()
		{
			Dictionary<string, (string type, string value)> prefs = Prefs;
			Directory.CreateDirectory(Path.GetDirectoryName(_loadedFrom));
			using (FileStream fs = File.Create(_loadedFrom))
			using (Utf8JsonWriter w = new Utf8JsonWriter(fs, new JsonWriterOptions { Indented = true }))
			{
				w.WriteStartObject();
				foreach (KeyValuePair<string, (string type, string value)> p in prefs)
				{
					w.WriteStartObject(p.Key);
					w.WriteString("type", p.Value.type);
					w.WriteString("value", p.Value.value);
					w.WriteEndObject();
				}
				w.WriteEndObject();
			}
		}

		static void Set(string key, string type, string value)
		{
			Prefs[key] = (type, value);
			// Every Set writes the whole file at once; Unity keeps changes in memory and writes
			// them on Save or when the application quits.
			Save();
		}

		// forget what was read (EngineHost.Reset): the file is read again on the next use
		internal static void Unload()
		{
			_prefs = null;
			_loadedFrom = null;
		}
	}
}
