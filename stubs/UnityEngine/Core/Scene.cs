// Stand-in for Unity's UnityEngine.SceneManagement (Scene, SceneManager): one active scene at a time; loading a scene (at the
// end of the current frame, or at once outside a frame) destroys every root object that is not DontDestroyOnLoad and gives the
// new scene a "Main Camera". Scene content is not written.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly string _name;

		internal Scene(string name) { _name = name; }

		public string name => _name;
	}

	public static class SceneManager
	{
		internal const string DontDestroyOnLoadScene = "DontDestroyOnLoad";
		const string FirstScene = "Init";

		internal static string activeSceneName = FirstScene;
		static string _pendingLoad;

		public static Scene GetActiveScene() => new Scene(activeSceneName);

		public static void LoadScene(string sceneName)
		{
			_pendingLoad = sceneName;
			if (!EngineHost._inFrame) ApplyPendingLoad();
		}

		internal static void ApplyPendingLoad()
		{
			if (_pendingLoad == null) return;
			string name = _pendingLoad;
			_pendingLoad = null;
			foreach (GameObject g in EngineHost.RootObjects())
				if (g._sceneName != DontDestroyOnLoadScene) Lifecycle.DestroyNow(g);
			activeSceneName = name;
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0f, 1f, -10f);
			cam.AddComponent<Camera>();
		}

		internal static void MarkDontDestroy(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (ReferenceEquals(go, null) || go._destroyed || go._template) return;
			if (go._transform._parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go._sceneName = DontDestroyOnLoadScene;
		}

		internal static void Reset()
		{
			activeSceneName = FirstScene;
			_pendingLoad = null;
		}
	}
}
