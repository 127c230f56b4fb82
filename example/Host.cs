// The host's player actions, shared by Program and the tests: frames stepped in real time, typed
// lines acted on the screen's objects, and the screen printed.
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

public static class Host
{
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double lastFrame;

	// The first scene, as the Unity player loads it: a camera and the object holding GameManager.
	public static void startGame()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		new GameObject("GameManager").AddComponent<GameManager>();
		settle();
	}

	public static void run(string[] w)
	{
		PointerEventData pointer = new PointerEventData(null);
		// the frames the player ran while this line was typed
		step();
		switch (w[0]) {
			case "screen": break;
			case "wait": stepFor(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
			case "click": case "toggle":
				GameObject target = find(w[1]);
				press(target);
				// a tap: press, release, click, as the event system sends them
				foreach (IPointerDownHandler h in handlers<IPointerDownHandler>(target)) h.OnPointerDown(pointer);
				foreach (IPointerUpHandler h in handlers<IPointerUpHandler>(target)) h.OnPointerUp(pointer);
				foreach (IPointerClickHandler h in handlers<IPointerClickHandler>(target)) h.OnPointerClick(pointer);
				break;
			case "type": find(w[1]).GetComponent<InputField>().text = w.Length > 2 ? w[2] : ""; break;
			case "slide":
				GameObject slid = find(w[1]);
				float value = float.Parse(w[2], CultureInfo.InvariantCulture);
				// on a drop-down: the chosen option's index
				if (slid.GetComponent<Dropdown>() != null) slid.GetComponent<Dropdown>().value = (int)value;
				else slid.GetComponent<Slider>().value = value;
				break;
			case "drag":
				GameObject from = find(w[1]), to = find(w[2]);
				reachable(to);
				press(from);
				pointer.pointerDrag = from;
				pointer.pointerPress = from;
				foreach (IPointerDownHandler h in handlers<IPointerDownHandler>(from)) h.OnPointerDown(pointer);
				// held long enough for a long press to pick the object up
				EngineHost.pointerHeld = true;
				stepFor(0.5f);
				foreach (IDropHandler h in handlers<IDropHandler>(to)) h.OnDrop(pointer);
				EngineHost.pointerHeld = false;
				foreach (IPointerUpHandler h in handlers<IPointerUpHandler>(from)) h.OnPointerUp(pointer);
				break;
			case "swipe":
				// a finger across half the screen's width: "left" brings in what lies to the right
				GameObject swiped = find(w[1]);
				press(swiped);
				pointer.position = Vector2.zero;
				foreach (IBeginDragHandler h in handlers<IBeginDragHandler>(swiped)) h.OnBeginDrag(pointer);
				pointer.position = new Vector2((w[2] == "left" ? -Screen.width : Screen.width) / 2, 0);
				foreach (IDragHandler h in handlers<IDragHandler>(swiped)) h.OnDrag(pointer);
				foreach (IEndDragHandler h in handlers<IEndDragHandler>(swiped)) h.OnEndDrag(pointer);
				break;
			default: Console.WriteLine("! unknown command " + w[0]); break;
		}
	}

	// Steps frames until the server's replies are handled and the screen has had a few quiet frames.
	public static void settle()
	{
		// quiet long enough for the screens' short slides (0.2 s) to end
		// and for 10 frames at least, as a loaded machine may take that long for one frame
		double quietSince = clock.Elapsed.TotalSeconds;
		double deadline = quietSince + 15;
		int quietFrames = 0;
		while ((clock.Elapsed.TotalSeconds - quietSince < 0.3 || quietFrames < 10) && clock.Elapsed.TotalSeconds < deadline) {
			step();
			quietFrames++;
			GameManager gm = GameManager.instance;
			if (gm != null && gm.serverConnector != null && gm.serverConnector.isWaitingForReplies) {
				quietSince = clock.Elapsed.TotalSeconds;
				quietFrames = 0;
			}
		}
	}

	public static void stepFor(float seconds)
	{
		double end = clock.Elapsed.TotalSeconds + seconds;
		while (clock.Elapsed.TotalSeconds < end) step();
	}

	static void step()
	{
		Thread.Sleep(15);
		double now = clock.Elapsed.TotalSeconds;
		// the player goes on running frames while nobody taps: a long wait is stepped as frames of 1/30 s
		for (; now - lastFrame > 1.0 / 30; lastFrame += 1.0 / 30) EngineHost.Step(1f / 30);
		EngineHost.Step((float)(now - lastFrame));
		lastFrame = now;
	}

	// The mouse press of a tap, in a frame of its own before the tap's events, as the Unity player has it.
	static void press(GameObject go)
	{
		reachable(go);
		EngineHost.pointerPress = go;
		step();
	}

	// A tap reaches only what a finger could: nothing drawn before an open popup's blocker (it covers the screen,
	// and other canvases lie behind the main one), nothing under a CanvasGroup that blocks no raycasts or is not interactable.
	static void reachable(GameObject go)
	{
		List<GameObject> drawn = activeObjects().Select(o => o.go).ToList();
		foreach (GameObject blocker in drawn.Where(o => o.name == "Blocker(Clone)")) {
			Transform canvas = blocker.transform;
			while (canvas.parent != null) canvas = canvas.parent;
			if (!go.transform.IsChildOf(canvas) || drawn.IndexOf(blocker) > drawn.IndexOf(go))
				throw new Exception(go.name + " lies behind an open popup");
		}
		for (Transform t = go.transform; t != null; t = t.parent) {
			CanvasGroup group = t.GetComponent<CanvasGroup>();
			if (group != null && (!group.blocksRaycasts || !group.interactable)) throw new Exception(go.name + " takes no taps");
		}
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

	public static IEnumerable<(string path, GameObject go)> activeObjects()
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

	// "PATH#N" is the N-th such object (from 1), for list rows that share one name.
	public static GameObject find(string path)
	{
		int hash = path.LastIndexOf('#'), n;
		if (hash < 0 || !int.TryParse(path.Substring(hash + 1), out n)) n = 1;
		else path = path.Substring(0, hash);
		foreach (var (p, go) in activeObjects())
			if ((p == path || p.EndsWith("/" + path)) && --n == 0) return go;
		throw new Exception("no active object " + path);
	}

	// Every active text, button, toggle, input field and slider of the screen, with its path.
	public static List<string> screen()
	{
		List<string> lines = new List<string>();
		foreach (var (path, go) in activeObjects()) {
			foreach (Component c in go.GetComponents<Component>()) {
				string line = c switch {
					Text t => "Text    " + path + " = " + (t.text ?? "").Replace("\n", "\\n"),
					Button b => "Button  " + path + (b.IsInteractable() ? "" : " (disabled)"),
					Toggle g => "Toggle  " + path + " isOn=" + g.isOn,
					InputField f => "Input   " + path + " = " + f.text,
					Slider s => "Slider  " + path + " = " + s.value.ToString(CultureInfo.InvariantCulture),
					Dropdown d => "Dropdown " + path + " = " + d.value,
					_ => null
				};
				if (line != null) lines.Add(line);
			}
		}
		return lines;
	}

	public static void printScreen(TextWriter output)
	{
		foreach (string line in screen()) output.WriteLine(line);
		output.WriteLine("--");
	}
}
