// The host: what the Unity player does for the game's scripts. It makes the first scene (a camera and
// the object holding GameManager), starts the server stand-in on a free loopback port unless a URL is
// given (argument or GAME_SERVER_URL), steps frames in real time and acts on typed lines.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static void Main(string[] args)
	{
		EngineHost.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-example-data");
		string url = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable(Config.ServerUrlEnvVar);
		GameServer.Server server = null;
		if (string.IsNullOrEmpty(url)) {
			server = new GameServer.Server();
			url = "ws://127.0.0.1:" + server.start(0) + "/";
		}
		Environment.SetEnvironmentVariable(Config.ServerUrlEnvVar, url);

		Host.startGame();

		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "quit") break;
			try {
				Host.run(words);
			} catch (Exception e) {
				Console.WriteLine("! " + e.Message);
			}
			Host.settle();
			Host.printScreen(Console.Out);
		}
		if (server != null) server.stop();
	}
}
