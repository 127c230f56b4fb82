using UnityEngine;

namespace controller.popup
{
	/// <summary>
	/// What PopupManager needs of a popup controller: init when shown, destroy before its view is
	/// destroyed, and the id, custom id and type it is found by.
	/// </summary>
	public interface IPopupViewController
	{
		void init();
		void destroy();
		PopupTypes getType();
		GameObject getView();
		int getId();
		void setId(int id);
		string getCustomId();
		void setCustomId(string customId);
	}
}
