// The host: what the Unity player does for the game's scripts. It makes the first scene (a camera and
// the object holding GameManager), starts the server stand-in on a free loopback port unless a URL is
// given (argument or GAME_SERVER_URL), steps frames in real time and acts on typed lines.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double lastFrame;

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

		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		new GameObject("GameManager").AddComponent<GameManager>();
		settle();

		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "quit") break;
			try {
				run(words);
			} catch (Exception e) {
				Console.WriteLine("! " + e.Message);
			}
			settle();
			printScreen();
		}
		if (server != null) server.stop();
	}

	static void run(string[] w)
	{
		PointerEventData pointer = new PointerEventData(null);
		switch (w[0]) {
			case "screen": break;
			case "wait": stepFor(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
			case "click": case "toggle":
				GameObject target = find(w[1]);
				foreach (IPointerClickHandler h in handlers<IPointerClickHandler>(target)) h.OnPointerClick(pointer);
				break;
			case "type": find(w[1]).GetComponent<InputField>().text = w.Length > 2 ? w[2] : ""; break;
			case "slide": find(w[1]).GetComponent<Slider>().value = float.Parse(w[2], CultureInfo.InvariantCulture); break;
			case "drag":
				GameObject from = find(w[1]), to = find(w[2]);
				pointer.pointerDrag = from;
				pointer.pointerPress = from;
				foreach (IPointerDownHandler h in handlers<IPointerDownHandler>(from)) h.OnPointerDown(pointer);
				foreach (IDropHandler h in handlers<IDropHandler>(to)) h.OnDrop(pointer);
				foreach (IPointerUpHandler h in handlers<IPointerUpHandler>(from)) h.OnPointerUp(pointer);
				break;
			default: Console.WriteLine("! unknown command " + w[0]); break;
		}
	}

	// Steps frames until the server's replies are handled and the screen has had a few quiet frames.
	static void settle()
	{
		int quiet = 0;
		double deadline = clock.Elapsed.TotalSeconds + 15;
		while (quiet < 10 && clock.Elapsed.TotalSeconds < deadline) {
			step();
			GameManager gm = GameManager.instance;
			bool waiting = gm != null && gm.serverConnector != null && gm.serverConnector.isWaitingForReplies;
			quiet = waiting ? 0 : quiet + 1;
		}
	}

	static void stepFor(float seconds)
	{
		double end = clock.Elapsed.TotalSeconds + seconds;
		while (clock.Elapsed.TotalSeconds < end) step();
	}

	static void step()
	{
		Thread.Sleep(15);
		double now = clock.Elapsed.TotalSeconds;
		EngineHost.Step((float)(now - lastFrame));
		lastFrame = now;
	}

	// The handlers of the object, or of its nearest parent that has some (as the event system bubbles).
	static List<T> handlers<T>(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent) {
			List<T> found = t.GetComponents<Component>().OfType<T>().ToList();
			if (found.Count > 0) return found;
		}
		return new List<T>();
	}

	static IEnumerable<(string path, GameObject go)> activeObjects()
	{
		foreach (GameObject root in EngineHost.RootObjects())
			foreach (var item in walk(root.transform, root.name)) yield return item;
	}

	static IEnumerable<(string path, GameObject go)> walk(Transform t, string path)
	{
		if (!t.gameObject.activeInHierarchy) yield break;
		yield return (path, t.gameObject);
		for (int i = 0; i < t.childCount; i++)
			foreach (var item in walk(t.GetChild(i), path + "/" + t.GetChild(i).name)) yield return item;
	}

	static GameObject find(string path)
	{
		foreach (var (p, go) in activeObjects())
			if (p == path || p.EndsWith("/" + path)) return go;
		throw new Exception("no active object " + path);
	}

	static void printScreen()
	{
		foreach (var (path, go) in activeObjects()) {
			foreach (Component c in go.GetComponents<Component>()) {
				string line = c switch {
					Text t => "Text    " + path + " = " + (t.text ?? "").Replace("\n", "\\n"),
					Button b => "Button  " + path + (b.IsInteractable() ? "" : " (disabled)"),
					Toggle g => "Toggle  " + path + " isOn=" + g.isOn,
					InputField f => "Input   " + path + " = " + f.text,
					Slider s => "Slider  " + path + " = " + s.value.ToString(CultureInfo.InvariantCulture),
					_ => null
				};
				if (line != null) Console.WriteLine(line);
			}
		}
		Console.WriteLine("--");
	}
}
