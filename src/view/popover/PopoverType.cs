namespace view.popover
{
	/// <summary>
	/// BasePopover.create loads the popover prefab named by each value.
	/// </summary>
	public enum PopoverType
	{
		INFO,
		QUICK_FINISH,
		QUICK_FINISH_LOADER,
		COLOR_PALETTE,
		TRAINING_FIX,
		SELECTION_POPOVER,
		PLAYER_ATTR_DETAIL
	}
}
