/*
 * Keeps a UI Text showing the translation of a key with its arguments, optionally upper- or
 * lower-cased. It re-translates on each locale change signal, subscribing in Start and
 * unsubscribing in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Text))]
public class TextLocalizer : MonoBehaviour {
	public string key = "{NO KEY}";
	public string[] args;
	public bool upperCase = false;
	public bool lowerCase = false;
	
	void Start()
	{
		LocalizationManager.instance.onLocalChanged += onLocalChanged;
		updateText(key, args);
	}
	void OnDestroy()
	{
		LocalizationManager.instance.onLocalChanged -= onLocalChanged;
	}
	public void updateText(string key, params string[] args)
	{
		// The key and arguments are stored so that a later locale change re-translates the latest
		// text, not the inspector key.
		this.key = key;
		this.args = args;
		string value = LocalizationManager.instance.translate(key, args);
		if (upperCase)
			value = value.ToUpper();
		else if (lowerCase)
			value = value.ToLower();
		this.GetComponent<Text>().text = value;
	}
	void onLocalChanged()
	{
		updateText(key, args);
	}
}
