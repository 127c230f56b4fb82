/*
 * Keeps a rolling in-memory copy of Unity's log output and offers a few logging helpers. After
 * init subscribes onSystemLog to Application.logMessageReceived, every message Unity logs is
 * formatted by its severity, appended to logString, trimmed by logLengthControl to the newest
 * logMaxStr characters, and passed to any onLog listener. LogJS drops messages carrying a blocked
 * tag and sends the rest through Debug.Log, so they reach the buffer by that same route.
 * getDeviceInfo gathers hardware and screen details into a SimpleJSON object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

public static class DebugUtil
{
	/// <summary>
	/// Upper bound, in characters, on logString; logLengthControl trims to it after each append.
	/// </summary>
	public static int logMaxStr = 15000;
	public static string[] blockedTags = new string[]{ "render", "consumable", "watchAd", "ad", "InAppProducts" };

	public static bool isActive = false;
	public static Dictionary<string, string> tagColorDic = new Dictionary<string, string> ();
	public static string logString = string.Empty;

	public static LogDelegate onLog;
	public delegate void LogDelegate (string msg);

	private static Application.LogCallback onLogHandler;

	public static void init ()
	{
		isActive = true;
		Application.logMessageReceived += onSystemLog;
	}

	/// <summary>
	/// A single tag matching any blockedTags entry drops the whole message: tags ("ui", "ad")
	/// intersect to a count of 1, so nothing is logged. Otherwise tags ("ui", "menu") and msg
	/// "open" become "ui, menu -&gt; open\n".
	/// </summary>
	public static void LogJS (string msg, params string[] sortingTags)
	{
		int count = sortingTags.Intersect (blockedTags).Count ();
		if (count > 0) {
			return;
		}

		msg = string.Join (", ", sortingTags) + " -> " + msg + "\n";

		Debug.Log (msg);
	}

	/// <summary>
	/// Plain logs are stored as the bare text, errors and exceptions also carry the stack trace,
	/// and other types such as warnings get a type prefix without the trace.
	/// </summary>
	private static void onSystemLog (string str, string stackTrace, LogType type)
	{
		string msg;
		if (type == LogType.Log) {
			msg = str + "\n";
		} else if (type == LogType.Exception || type == LogType.Error) {
			msg = string.Format ("SYS type: {0}: {1} \n {2}", type, str, stackTrace) + "\n";
		} else {
			msg = string.Format ("type: {0}: {1} \n", type, str) + "\n";
		}

		logString += msg;

		logLengthControl ();

		// Listeners receive only the newly formatted message, not the whole buffer.
		if (onLog != null) {
			onLog (msg);
		}
	}

	public static void clearLog ()
	{
		logString = string.Empty;
	}

	/// <summary>
	/// Keeps the tail of the buffer: a 15100-character log gives subIndex 100, so characters 100 to
	/// 15099 remain and the oldest 100 are dropped.
	/// </summary>
	private static void logLengthControl ()
	{
		if (logString.Length > logMaxStr) {
			int subIndex = logString.Length - logMaxStr;
			logString = logString.Substring (subIndex, logMaxStr);
		}
	}

	/// <summary>
	/// Numeric and boolean values are stored with AsInt and AsBool so they stay typed in the JSON,
	/// while enums and the resolution are stored as strings.
	/// </summary>
	public static JSONClass getDeviceInfo ()
	{
		JSONClass ret = new JSONClass ();
		ret ["deviceModel"] = SystemInfo.deviceModel;
		ret ["deviceName"] = SystemInfo.deviceName;
		ret ["deviceType"] = SystemInfo.deviceType.ToString ();
		ret ["deviceUniqueIdentifier"] = SystemInfo.deviceUniqueIdentifier;
		ret ["operatingSystem"] = SystemInfo.operatingSystem;
		ret ["currentResolution"] = Screen.currentResolution.ToString ();

		ret ["systemMemorySize"].AsInt = SystemInfo.systemMemorySize;
		ret ["graphicsDeviceName"] = SystemInfo.graphicsDeviceName;
		ret ["graphicsDeviceType"] = SystemInfo.graphicsDeviceType.ToString ();
		ret ["graphicsDeviceVendor"] = SystemInfo.graphicsDeviceVendor;
		ret ["graphicsDeviceVersion"] = SystemInfo.graphicsDeviceVersion;
		ret ["graphicsMemorySize"].AsInt = SystemInfo.graphicsMemorySize;
		ret ["graphicsMultiThreaded"].AsBool = SystemInfo.graphicsMultiThreaded;
		ret ["graphicsShaderLevel"].AsInt = SystemInfo.graphicsShaderLevel;
		ret ["maxTextureSize"].AsInt = SystemInfo.maxTextureSize;
		ret ["npotSupport"] = SystemInfo.npotSupport.ToString ();
		ret ["processorCount"].AsInt = SystemInfo.processorCount;
		ret ["processorType"] = SystemInfo.processorType;
		ret ["supportsImageEffects"].AsBool = SystemInfo.supportsImageEffects;
		ret ["supportsInstancing"].AsBool = SystemInfo.supportsInstancing;
		ret ["supportsShadows"].AsBool = SystemInfo.supportsShadows;

		return ret;
	}
}
