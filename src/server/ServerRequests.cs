/*
 * Lists the request name strings of the server module: each of the 60 constants maps an upper-case
 * name to a lower-case snake_case value, and all values are distinct, so a value maps back to
 * exactly one constant.
 */
namespace server{
	/// <summary>
	/// Because these are const fields, C# copies each value into every assembly that reads it at
	/// compile time; changing a value here reaches only callers that are rebuilt.
	/// </summary>
	public class ServerRequests {
		public const string LOGIN = "login";
		public const string GET_GAME_STATE = "get_gamestate";
		public const string SAVE_FORMATION = "save_formation";
		public const string UPGRADE_BUILDING = "upgrade_building";
		public const string MATCH_STATE = "match_state";
		public const string START_MATCH = "start_match";
		public const string SYNC = "sync";
		public const string QUICK_COMPLETE = "quick_complete";
		/// <summary>
		/// The value says events_group, plural, while the name says EVENT_GROUP, so a search by the
		/// name's spelling will not find the value.
		/// </summary>
		public const string NEW_MATCH_EVENT_GROUP = "new_match_events_group";
		public const string FRIENDLY_MATCH = "friendly_match";
		public const string CHANGE_CHALLENGE = "change_challenge";
		/// <summary>
		/// Three separate values, flick_shot, shoot_flick_shot and shoot_flick_shot_result, whose
		/// names differ only by prefix and suffix, so pick the exact one.
		/// </summary>
		public const string FLICK_SHOT = "flick_shot";
		public const string SHOOT_FLICK_SHOT_RESULT = "shoot_flick_shot_result";
		public const string SHOOT_FLICK_SHOT = "shoot_flick_shot";
		public const string GET_FIXTURES = "get_fixtures";
		public const string GET_ALL_FIXTURES = "get_all_fixtures";
		public const string CHANGE_STAFF = "change_staff";
		public const string CHANGE_PLAYER_INFO = "change_player_info";
		public const string GET_TEAM_DETAILS = "get_team_details";
		public const string GET_PLAYER_DETAILS = "get_player_details";
		public const string USE_BOOST = "use_boost";
		public const string EXTEND_CONTRACT = "extend_contract";
		public const string SEND_TO_AUCTION = "send_to_auction";
		public const string SELL_TO_AGENT = "sell_to_agent";
		public const string BID_TO_AUCTION = "bid_to_auction";
		public const string MAKE_OFFER = "make_offer";	
		public const string ACCEPT_OFFER = "accept_offer";
		public const string DELETE_OFFER = "delete_offer";
		public const string FOLLOW_PLAYER = "follow_player";
		public const string GET_TRANSFER_LISTS = "get_transfer_lists";
		public const string SAVE_CLUB_KIT = "save_club_kit";
		public const string JOIN_MATCH = "join_match";
		public const string CHANGE_CLUB_INFO = "change_club_info";
		public const string SIGN_FOR_SPONSORSHIP = "sign_for_sponsorship";
		public const string BUY_STORE_ITEM = "buy_store_item";
		public const string VALIDATE_TRANSACTION = "validate_transaction";
		/// <summary>
		/// Login values per provider (Facebook, Google, Game Center, email); login_facebook_canvas
		/// further down is a value separate from login_facebook.
		/// </summary>
		public const string LOGIN_FACEBOOK = "login_facebook";
		public const string LOGIN_GOOGLE = "login_google";
		public const string LOGOUT_GOOGLE = "logout_google";
		public const string LOGIN_GAMECENTER = "login_gamecenter";
		public const string LOGIN_EMAIL = "login_email";
		public const string RESET_EMAIL_PASSWORD = "reset_email_password";
		public const string REGISTER_EMAIL = "register_email";
		public const string ACCOUNT_CONFLICT = "account_conflict";
		public const string CHOOSE_ACCOUNT = "choose_account";
		public const string SHOW_NOTIF = "show_notif";
		public const string GET_FACEBOOK_FRIENDS = "get_facebook_friends";
		public const string NEW_FACEBOOK_TOKEN_REQUIRED = "new_facebook_token_required";
		public const string FORCE_APP_UPDATE = "force_app_update";
		public const string APPLY_TRAINING = "apply_training";
		public const string SPECIAL_TRAINING = "special_training";
		public const string CHANGE_LANG = "change_lang";
		public const string SAVE_PUSH_NOTIF_IDS = "save_push_notif_ids";
		public const string GET_MATCH_HISTORY = "get_match_history";
		public const string LOGIN_FACEBOOK_CANVAS = "login_facebook_canvas";
		public const string USER_REPORT = "user_report";
		public const string SAVE_ADJUST_DATA = "save_adjust_data";
		public const string SAVE_DEVICE_INFO = "save_device_info";
		/// <summary>
		/// A value separate from show_notif above.
		/// </summary>
		public const string SHOW_NOTIF_POPUP = "show_notif_popup";				
		public const string UPGRADE_STAFF = "upgrade_staff";
	}
}
