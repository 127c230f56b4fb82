namespace model.data.inbox
{
	/// <summary>
	/// MessageData.action_type values: what a message's action button opens. NONE hides the button.
	/// </summary>
	public static class ActionType
	{
		public const int NONE = 0;
		public const int PLAYER_DETAIL = 1;
		public const int CLUB_DETAIL = 2;
		public const int LEAGUE = 3;
		public const int CHAMPIONS_LEAGUE = 4;
		public const int CUP = 5;
		public const int STANDING = 6;
		public const int FRIENDLY_MATCH = 7;
	}
}
