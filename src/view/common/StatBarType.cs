namespace view.common
{
	/// <summary>
	/// Which overlay icon a StatBar shows.
	/// </summary>
	public enum StatBarType
	{
		Condition,
		Health,
		Morale
	}
}
