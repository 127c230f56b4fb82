using System;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// The game's environment settings, read from Resources/config.json
/// ({"server_url": ..., "is_development": ...}). The environment variable GAME_SERVER_URL, when set,
/// overrides the server URL (the example host and the tests point it at their server stand-in).
/// </summary>
public class Config
{
	public const string ServerUrlEnvVar = "GAME_SERVER_URL";

	public ConfigEnv current;

	public Config ()
	{
		current = new ConfigEnv ();

		TextAsset asset = Resources.Load<TextAsset> ("config");
		if (asset != null) {
			JSONNode json = JSONNode.Parse (asset.text);
			current.serverUrl = json ["server_url"];
			current.isDevelopment = json ["is_development"].AsBool;
		}

		string overrideUrl = Environment.GetEnvironmentVariable (ServerUrlEnvVar);
		if (!string.IsNullOrEmpty (overrideUrl)) {
			current.serverUrl = overrideUrl;
		}
	}
}

public class ConfigEnv
{
	public bool isDevelopment;
	public string serverUrl;
}
