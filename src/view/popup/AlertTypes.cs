namespace view.popup
{
	/// <summary>
	/// Button sets of the alert popup: none, OK, or YES and NO.
	/// </summary>
	public enum AlertTypes
	{
		DESCRIPTION_ONLY,
		OK_DESCRIPTION,
		YES_NO_DESCRIPTION
	}
}
