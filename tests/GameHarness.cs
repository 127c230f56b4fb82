// Boots the game as the example host does (first scene, GameManager on the engine stand-in, the server
// stand-in on a loopback port) and acts on the screen through the host's own player actions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameHarness : IDisposable
{
	public GameServer.Server server;
	public List<string> errors = new List<string>();
	private int _port;
	/// <summary>The server stand-in's data file (null: its own gamestate.json).</summary>
	private string _dataFile;

	/// <summary>Boots to the first screen; without a server the configured address has nobody listening.
	/// dataPath: the player's data folder (PlayerPrefs) of an earlier boot, to boot the same player again.</summary>
	public GameHarness(bool withServer = true, string dataFile = null, string dataPath = null)
	{
		_dataFile = dataFile;
		EngineHost.persistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Application.logMessageReceived += onLog;
		if (withServer) {
			startServer();
		} else {
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			_port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
		}
		Environment.SetEnvironmentVariable(Config.ServerUrlEnvVar, "ws://127.0.0.1:" + _port + "/");
		boot(withServer);
	}

	/// <summary>Starts the game as a new process does (on the same player data and server) and waits for the first screen.</summary>
	public void boot(bool withServer = true)
	{
		EngineHost.Reset();
		// A fresh player: listeners and the language left by an earlier boot in this process are dropped.
		((System.Collections.IDictionary)typeof(Messenger).GetField("_listeners", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		typeof(LocalizationManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Host.startGame();
		// a loaded machine may take longer than one settle from the login to the first screen
		System.Diagnostics.Stopwatch wait = System.Diagnostics.Stopwatch.StartNew();
		while (withServer && wait.Elapsed.TotalSeconds < 20 && !(game.gameStateReady && game.viewManager.getCurrentView() is controller.OverviewScreenVC))
			Host.settle();
	}

	/// <summary>Starts the server stand-in, on the configured port once one is set.</summary>
	public void startServer()
	{
		server = new GameServer.Server(_dataFile);
		server.eventIntervalMs = 100;
		_port = server.start(_port);
	}

	/// <summary>A copy of the server stand-in's data file with edit applied, written apart for one boot.</summary>
	public static string editedData(Action<JsonObject> edit)
	{
		JsonObject state = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "gamestate.json")));
		edit(state);
		string file = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + ".json");
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, state.ToJsonString());
		return file;
	}

	/// <summary>The record of that id under the data file's key.</summary>
	public static JsonObject record(JsonObject state, string key, int id)
	{
		return state[key].AsArray().Cast<JsonObject>().First(r => (int)r["id"] == id);
	}

	public GameManager game { get { return GameManager.instance; } }

	/// <summary>The requests of that name the server received, oldest first.</summary>
	public List<JsonObject> received(string cmd) { return server.received(cmd); }

	public void act(string line)
	{
		Host.run(line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries));
		Host.settle();
	}

	public void click(string path) { act("click " + path); }

	/// <summary>Boots and leaves the Overview (where the header is hidden) by its league button.</summary>
	public static GameHarness onLeague()
	{
		GameHarness h = new GameHarness();
		h.click("OverviewScreen(Clone)/leagueBtn");
		return h;
	}

	/// <summary>Opens the header's menu and taps a button; the tap is handled once the menu's 0.2 s slide ends.</summary>
	public void menu(string btn)
	{
		click("menuBtn");
		click("headerMenu/" + btn);
		act("wait 0.2");
	}

	public List<string> screen() { return Host.screen(); }

	/// <summary>The text shown at the object whose path ends with path.</summary>
	public string text(string path)
	{
		return Host.find(path).GetComponent<UnityEngine.UI.Text>().text;
	}

	public bool shows(string path)
	{
		return Host.activeObjects().Any(o => o.path == path || o.path.EndsWith("/" + path));
	}

	private void onLog(string message, string stackTrace, LogType type)
	{
		if (type == LogType.Exception || type == LogType.Error) errors.Add(message);
	}

	public void Dispose()
	{
		Application.logMessageReceived -= onLog;
		if (server != null) server.stop();
		EngineHost.Reset();
		// The language of this player is not left to a test that boots no game.
		typeof(LocalizationManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}
}
