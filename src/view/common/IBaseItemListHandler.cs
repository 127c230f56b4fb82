namespace view.common
{
	/// <summary>
	/// An ItemList's delegate: how many items the list with this id holds.
	/// </summary>
	public interface IBaseItemListHandler
	{
		int getListItemCount(int listId);
	}
}
