using UnityEngine;

namespace controller
{
	/// <summary>
	/// What ViewManager needs of a screen controller.
	/// </summary>
	public interface IViewController
	{
		void init();
		void destroy();
		void updateView();
		GameObject getView();
	}
}
