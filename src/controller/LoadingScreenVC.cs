/*
 * Loads the Main scene on init and, once onSceneReady is called, creates the "LoadingScreen" view.
 */
namespace controller
{
	using model;
	using UnityEngine;
	using view.splashscreen;

	public class LoadingScreenVC : BaseViewController<LoadingScreenVP>, IViewController
	{
		public LoadingScreenVC()
		{
		}


		public void init()
		{
			loadScene(Scenes.Main);
		}


		public void destroy()
		{
		}


		public override void onSceneReady()
		{
			createView("LoadingScreen");
		}


		public void updateView()
		{
		}
	}
}
