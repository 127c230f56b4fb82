using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Holds the strings of the current language, read from one JSON file per language in Resources
/// ({"KEY": "Text {0}"}, named by LocalizationData.path). A key missing from the file translates to
/// the key itself.
/// </summary>
public class LocalizationManager
{
	private static LocalizationManager _instance;

	public static LocalizationManager instance {
		get {
			if (_instance == null) {
				_instance = new LocalizationManager ();
			}
			return _instance;
		}
	}

	public event Action onLocalChanged;

	public LocalizationData[] localizationList = new LocalizationData[] {
		new LocalizationData ("localization/en", "English", "England", "English", "en-US"),
		new LocalizationData ("localization/de", "Deutsch", "Germany", "German", "de-DE")
	};

	private LocalizationData _currentLocal;
	private Dictionary<string, string> _strings = new Dictionary<string, string> ();

	public LocalizationManager ()
	{
		currentLocal = localizationList [0];
	}

	/// <summary>
	/// Setting it loads that language's strings and tells the listeners.
	/// </summary>
	public LocalizationData currentLocal {
		get { return _currentLocal; }
		set {
			_currentLocal = value;
			_strings = new Dictionary<string, string> ();

			TextAsset asset = Resources.Load<TextAsset> (value.path);
			if (asset != null) {
				JSONClass json = JSONNode.Parse (asset.text).AsObject;
				foreach (string key in json.Keys) {
					_strings [key] = json [key];
				}
			} else {
				DebugUtil.LogJS ("LocalizationManager no strings file: " + value.path, DebugTags.WARNING);
			}

			if (onLocalChanged != null) {
				onLocalChanged ();
			}
		}
	}

	public string translate (string key, params string[] args)
	{
		string text;
		if (key == null || !_strings.TryGetValue (key, out text)) {
			return key;
		}
		if (args != null && args.Length > 0) {
			return string.Format (text, args);
		}
		return text;
	}
}
