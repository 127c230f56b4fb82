namespace model.data
{
	/// <summary>
	/// Achivement.type values, stored as ints.
	/// </summary>
	public enum AchivementType
	{
		PlayerReward = 0,
		TeamReward = 1
	}
}
