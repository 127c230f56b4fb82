namespace controller.popup
{
	/// <summary>
	/// One value per popup controller; PopupManager removes popups of the same type by it.
	/// </summary>
	public enum PopupTypes
	{
		ALERT,
		CHANGE_PLAYER_INFO,
		CHOOSE_ACCOUNT,
		CLUB_DETAIL_EDIT,
		CLUB_LOGO_EDIT,
		FLICK_SHOT_MODE,
		FLICK_SHOT_REPORT,
		FRIENDLY_MATCH,
		INBOX,
		LOGIN,
		MATCH_HISTORY,
		NOT_ENOUGH_RESOURCES,
		PLAYER_DETAIL,
		STORE,
		TEAM_DETAIL,
		TRAINING,
		TRAINING_POSITION,
		USER_REPORT,
		USER_SETTINGS
	}
}
