using UnityEngine;

namespace view.common
{
	/// <summary>
	/// NewsSlideBar's delegate: the item count and the item for each index (a null itemWillUpdated
	/// asks for a new one).
	/// </summary>
	public interface INewsSlideHandler
	{
		int getNewsSlideItemCount(int id);
		GameObject getNewsSlideItem(int id, int index, GameObject itemWillUpdated);
	}
}
