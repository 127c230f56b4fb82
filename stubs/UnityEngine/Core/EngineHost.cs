// Host API of the engine stand-in (not Unity's): what the Unity player does around the game's code. The example host and the
// tests step frames here (Awake/Start, FixedUpdate, Update, coroutines and Invokes, LateUpdate, end-of-frame destroys, scene load).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		static string _resourcesPath;
		static string _persistentDataPath;

		internal static readonly List<GameObject> _roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> _pendingDestroys = new List<Object>();
		internal static readonly List<(Object obj, float time)> _delayedDestroys = new List<(Object, float)>();
		internal static bool _inFrame;

		public static string resourcesPath
		{
			get => _resourcesPath ?? Path.Combine(AppContext.BaseDirectory, "Resources");
			set { _resourcesPath = value; Resources.ClearCache(); }
		}

		public static string persistentDataPath
		{
			get
			{
				if (_persistentDataPath != null) return _persistentDataPath;
				string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				return string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "game-data") : env;
			}
			set => _persistentDataPath = value;
		}

		/// <summary>The host holds the pointer's (left) button down: Input.GetMouseButton(0) is true.</summary>
		public static bool pointerHeld { get; set; }

		/// <summary>The object the host's tap presses in the next frame: Input.GetMouseButtonDown(0) is true in that frame.</summary>
		public static GameObject pointerPress { get; set; }

		//FRAME
		public static void Step(float deltaTime = 1f / 30f)
		{
			_inFrame = true;
			try
			{
				Time.Advance(deltaTime);
				RunStarts();
				Time._inFixedStep = true;
				try
				{
					while (Time.fixedDeltaTime > 0f && Time._fixedTime + Time.fixedDeltaTime <= Time._time + 1e-5f)
					{
						Time._fixedTime += Time.fixedDeltaTime;
						Broadcast("FixedUpdate");
					}
				}
				finally { Time._inFixedStep = false; }
				Broadcast("Update");
				Scheduler.Tick();
				Broadcast("LateUpdate");
				EndOfFrame();
			}
			finally { _inFrame = false; pointerPress = null; }
		}

		static bool Running(MonoBehaviour mb) => mb._registered && !mb._destroyed && mb._awoken && mb._enabled && mb._go.activeInHierarchy;

		// Start for every enabled script that has not started yet (scripts added by a Start start in the same frame)
		static void RunStarts()
		{
			for (int round = 0; round < 10; round++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in _behaviours.ToArray())
				{
					if (mb._started || !Running(mb)) continue;
					mb._started = true;
					any = true;
					Lifecycle.Send(mb, "Start");
				}
				if (!any) break;
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray())
				if (mb._started && Running(mb) && Lifecycle.HasMessage(mb, message)) Lifecycle.Send(mb, message);
		}

		static void EndOfFrame()
		{
			for (int i = _delayedDestroys.Count - 1; i >= 0; i--)
			{
				if (Time.time + 1e-4f < _delayedDestroys[i].time) continue;
				Object o = _delayedDestroys[i].obj;
				_delayedDestroys.RemoveAt(i);
				Lifecycle.Destroy(o, 0f);
			}
			ProcessDestroys();
			SceneManagement.SceneManager.ApplyPendingLoad();
			ProcessDestroys();
		}

		internal static void ProcessDestroys()
		{
			while (_pendingDestroys.Count > 0)
			{
				Object[] batch = _pendingDestroys.ToArray();
				_pendingDestroys.Clear();
				foreach (Object o in batch) Lifecycle.DestroyNow(o);
			}
		}

		//ROOTS
		public static List<GameObject> RootObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in _roots)
				if (!g._destroyed) list.Add(g);
			return list;
		}

		internal static void AddRoot(GameObject go, string scene)
		{
			go._sceneName = scene;
			_roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go) => _roots.Remove(go);
		internal static void MoveRoot(GameObject go, int index)
		{
			if (!_roots.Remove(go)) return;
			_roots.Insert(Math.Max(0, Math.Min(index, _roots.Count)), go);
		}

		//RESET
		public static void Reset()
		{
			foreach (GameObject g in RootObjects()) Lifecycle.DestroyNow(g);
			_roots.Clear();
			_behaviours.Clear();
			_pendingDestroys.Clear();
			_delayedDestroys.Clear();
			Scheduler.Clear();
			Resources.ClearCache();
			PlayerPrefs.Unload();
			SceneManagement.SceneManager.Reset();
			Time.Reset();
			pointerHeld = false;
			pointerPress = null;
		}
	}
}
