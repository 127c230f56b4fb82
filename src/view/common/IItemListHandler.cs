using UnityEngine;

namespace view.common
{
	/// <summary>
	/// A delegate that builds a new item object for every index.
	/// </summary>
	public interface IItemListHandler : IBaseItemListHandler
	{
		GameObject getListItem(int listId, int index);
	}
}
