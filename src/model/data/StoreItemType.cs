namespace model.data
{
	/// <summary>
	/// StoreItem.type values, stored as ints. Token to Condition are in the order of the store
	/// popup's pages 1 to 5.
	/// </summary>
	public enum StoreItemType
	{
		Token = 0,
		Money = 1,
		Health = 2,
		Morale = 3,
		Condition = 4,
		Bundle = 5
	}
}
