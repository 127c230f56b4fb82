namespace model.data.team
{
	/// <summary>
	/// Player.peak values: early, middle or late developer.
	/// </summary>
	public enum PlayerPeakTypeEnum
	{
		Young = 0,
		Middle = 1,
		Late = 2
	}
}
