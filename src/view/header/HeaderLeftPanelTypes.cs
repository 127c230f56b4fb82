namespace view.header
{
	/// <summary>
	/// The header's left panels; HeaderVP.changePanels shows one of them.
	/// </summary>
	public enum HeaderLeftPanelTypes
	{
		leftClosePanel,
		leftSavePanel,
		leftTitlePanel,
		leftGoBackPanel,
		leftDropDownPanel
	}
}
