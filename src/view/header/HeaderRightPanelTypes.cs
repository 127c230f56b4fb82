namespace view.header
{
	/// <summary>
	/// The header's right panels; rightEmpty shows none of them.
	/// </summary>
	public enum HeaderRightPanelTypes
	{
		rightEmpty,
		rightStatPanel
	}
}
