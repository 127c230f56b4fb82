using UnityEngine;

namespace view.common
{
	/// <summary>
	/// A delegate whose items are reused: a null itemWillUpdated asks for a new item, otherwise that
	/// item is filled for the index.
	/// </summary>
	public interface IItemListRecycleHandler : IBaseItemListHandler
	{
		GameObject getListItem(int listId, int index, GameObject itemWillUpdated);
	}
}
