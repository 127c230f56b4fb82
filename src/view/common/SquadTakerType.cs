namespace view.common
{
	/// <summary>
	/// The set-piece taker lists; the value is the takers drop-down's option index.
	/// </summary>
	public enum SquadTakerType
	{
		PENALTY = 0,
		FREEKICK = 1,
		CORNER = 2
	}
}
