namespace model.data.team
{
	/// <summary>
	/// The three boosts a player can get; use_boost sends the value as an int.
	/// </summary>
	public enum PlayerBoostType
	{
		Condition = 0,
		Health = 1,
		Morale = 2
	}
}
