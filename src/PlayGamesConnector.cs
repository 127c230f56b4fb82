/*
 * Connects the Unity Social API to Google Play Games sign-in and to the game server's Google
 * login. init must run before the other methods: it stores the SocialManager, turns on and
 * activates the Play Games platform when GooglePlay is available, and subscribes to "login_google"
 * messages. authenticate asks Social.localUser to sign in, and on success authCallback sends the
 * user id and name to the server unless the account is already linked. The server's answer comes
 * back through onLoginGoogle, which shows a popup and rebroadcasts the outcome under
 * PlayGamesRequests.Authenticate.
 */
using UnityEngine;


public class PlayGamesConnector
{
	//CLASS PROPERTIES
	private SocialManager _socialManager;


	//PUBLIC METHODS

	public PlayGamesConnector ()
	{
	}

	public void init(SocialManager socialManager) {
		_socialManager = socialManager;

		// Activate makes Play Games the platform behind Social.Active, which signOut later casts
		// to PlayGamesPlatform.
		if (_socialManager.isPlatformAvailable (SocialPlatforms.GooglePlay)) {
			GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
			GooglePlayGames.PlayGamesPlatform.Activate ();
		}


		// The server's Google login response arrives here as a JSON object whose "success" field
		// decides which popup onLoginGoogle shows.
		Messenger.AddListener<SimpleJSON.JSONClass>("login_google", onLoginGoogle);
	}

	public void authenticate() {
		DebugUtil.LogJS ("PlayGamesConnector current authenticate: " + Social.localUser.authenticated, DebugTags.CHECK_POINT);
		Social.localUser.Authenticate (authCallback);
	}

	public void signOut() {
		if (_socialManager.isPlatformAvailable (SocialPlatforms.GooglePlay)) {
			((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut ();
		}
	}


	//CALLBACKS

	private void authCallback(bool success) {
		if (success) {
			DebugUtil.LogJS ("PlayGamesConnector authCallback Success " + Social.localUser.userName + " id: " + Social.localUser.id, DebugTags.CHECK_POINT);

			if (_socialManager.isPlatformAvailable (SocialPlatforms.GooglePlay)) {
				DebugUtil.LogJS ("PlayGamesConnector  call for GetIdToken ", DebugTags.CHECK_POINT);
			}


			// A user already flagged with google_auth is not logged in again, so a repeat device
			// sign-in sends nothing to the server.
			if (!GameManager.instance.userProxy.myUser.google_auth) {
				// No token is sent from this path; tokenReceived is the path that passes one
				// along.
				GameManager.instance.serverConnector.loginGoogle (Social.localUser.id, string.Empty, Social.localUser.userName);
			}

		} else {
			DebugUtil.LogJS ("PlayGamesConnector authCallback Failed ", DebugTags.CHECK_POINT);
			controller.popup.AlertPopupVC alert = new controller.popup.AlertPopupVC (view.popup.AlertTypes.OK_DESCRIPTION, "INFO".Translate(), "ALERT_LOGIN_FAILED".Translate() + " (Google Play)", true);
			GameManager.instance.popupManager.show (alert);
		}
	}

	/// <summary>
	/// A null token is only logged as a warning and starts no server login.
	/// </summary>
	public void tokenReceived(string token) {
		if (token != null) {
			string userId = Social.localUser.id;

			DebugUtil.LogJS (string.Format("PlayGamesConnector tokenReceived Social token received  userId: {0}", userId), DebugTags.CHECK_POINT);
			
			if (_socialManager.isPlatformAvailable (SocialPlatforms.GooglePlay)) {
				GameManager.instance.serverConnector.loginGoogle (userId, token, Social.localUser.userName);	
			}
		}
		else {
			DebugUtil.LogJS ("PlayGamesConnector tokenReceived NO Social token! : " + token, DebugTags.WARNING);
		}
	}

	/// <summary>
	/// Runs only after init has registered it.
	/// </summary>
	private void onLoginGoogle(SimpleJSON.JSONClass result) {
		DebugUtil.LogJS ("PlayGamesConnector onLoginGoogle isSuccess: " + result ["success"], DebugTags.CHECK_POINT);

		if (result ["success"].AsBool) {
			controller.popup.AlertPopupVC alert = new controller.popup.AlertPopupVC(view.popup.AlertTypes.OK_DESCRIPTION, "INFO", "ALERT_LOGIN_SUCCESS");
			GameManager.instance.popupManager.show (alert);
		}
		else {
			controller.popup.AlertPopupVC alert = new controller.popup.AlertPopupVC(view.popup.AlertTypes.OK_DESCRIPTION, "INFO", "ALERT_LOGIN_FAILED");
			GameManager.instance.popupManager.show (alert);
		}

		// The popup is shown first, then listeners get the same success flag as a bool.
		Messenger.Broadcast<bool> (PlayGamesRequests.Authenticate, result ["success"].AsBool);
	}
}
