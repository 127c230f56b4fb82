using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using view;
using GameAnalyticsSDK;
using view.header;

namespace controller {
	/// <summary>
	/// T is looked up as a component on the prefab root and later cast to MonoBehaviour, so it must
	/// be a MonoBehaviour subclass.
	/// </summary>
	public abstract class BaseViewController<T> {
		/*
		 * T is generic MonoBehaviour type - ViewPresenter class
		 */

		/*
		 * static variable
		 *
		 * cachedViews will keep caching all of views monoBehavior.
		 */
		public static Dictionary<string, GameObject> cachedViews = new Dictionary<string, GameObject>();

		/*
		 * member variable
		 */
		public string sceneName;
		public T view;

		protected BaseViewController () {
			
		}

		/**
		 * 도메인별 씬 로딩, 생성
		 * 씬별로 Parent Object로 MainCanvas를 명시 해야한다.
		 */
		public void loadScene (string sceneName) {
			this.sceneName = sceneName;
			// The controller is not a MonoBehaviour, so the coroutine runs on GameManager.
			GameManager.instance.StartCoroutine (loadSceneRouti());
		}

		private IEnumerator loadSceneRouti () {
			// LoadScene finishes on the next frame, so one frame is yielded before onSceneReady
			// touches the new scene. If the scene is already active, onSceneReady runs at once.
			if (SceneManager.GetActiveScene ().name != sceneName) {
				SceneManager.LoadScene(sceneName);
				yield return null ;
			}
			onSceneReady ();
		}

		/*
		 * Event handler
		 */
		public virtual void onSceneReady () {
        }

		/**
		 * load prefab and instance
		 */
		public void createView(string viewName) {
            GameAnalytics.NewDesignEvent (viewName);
            // Resources.Load returns null for an unknown name, and Instantiate then throws.
            GameObject prefab = Resources.Load<GameObject> (viewName);
			GameObject instance = GameObject.Instantiate (prefab);
			view = instance.GetComponent<T> ();
            // Needs an active object named "Main Camera" in the loaded scene.
            GameManager.instance.viewManager.mainCanvas.worldCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

            viewAlign ();
		}

		private void viewAlign() {
			MonoBehaviour viewObj = view as MonoBehaviour;
			viewObj.transform.SetParent (GameManager.instance.viewManager.mainCanvasContent);

			// SetParent keeps the world position by default, so scale and position are reset
			// afterwards.
			viewObj.transform.localScale = Vector3.one;
			viewObj.transform.localPosition = Vector3.zero;
		}

		public GameObject getView () {
			return (view as MonoBehaviour).gameObject;
		}
	}
}
