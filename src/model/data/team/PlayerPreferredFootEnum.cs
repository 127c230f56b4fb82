namespace model.data.team
{
	/// <summary>
	/// Player.foot values; any other value means both feet.
	/// </summary>
	public enum PlayerPreferredFootEnum
	{
		Left = 0,
		Right = 1
	}
}
