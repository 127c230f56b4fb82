/*
 * Wraps the Facebook SDK for sign-in. init keeps the SocialManager and starts the SDK if it is not
 * yet initialized. login asks for the read permissions; a good result passes the access token to
 * ServerConnector.loginFacebook, and a failed one shows an alert popup instead.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Facebook sign-in, shaped like PlayGamesConnector: after the SDK login succeeds the token is sent
/// to the server (login_facebook); the server's reply is handled by its listeners.
/// </summary>
public class FacebookConnector
{
	//CLASS PROPERTIES
	private SocialManager _socialManager;
	/// <summary>
	/// The read permissions asked for at every login, in one request.
	/// </summary>
	private readonly List<string> _readPermissions = new List<string> { "public_profile", "email", "user_friends" };


	//PUBLIC METHODS

	public FacebookConnector ()
	{
	}

	public void init(SocialManager socialManager) {
		_socialManager = socialManager;

		// The check stops a second init call from starting the SDK again; the SocialManager is
		// still replaced.
		if (!FB.IsInitialized) {
			FB.Init (onInitComplete);
		}
	}

	public void login() {
		FB.LogInWithReadPermissions (_readPermissions, onLoginResult);
	}

	public void logout() {
		FB.LogOut ();
	}

	/// <summary>
	/// False until the SDK has finished initializing, whatever the login state.
	/// </summary>
	public bool isLoggedIn() {
		return FB.IsInitialized && FB.IsLoggedIn;
	}

	public void appInvite() {
		FB.AppRequest ("FB_INVITE_MESSAGE".Translate (), title: "FB_INVITE_TITLE".Translate (), callback: onAppRequestResult);
	}


	//CALLBACKS

	private void onInitComplete() {
		DebugUtil.LogJS ("FacebookConnector initialized, logged in: " + FB.IsLoggedIn, DebugTags.CHECK_POINT);
	}

	private void onLoginResult(ILoginResult result) {
		// Any of cancelled, an error text or no token counts as failure; the logged reason is
		// "cancelled" or the error text.
		if (result.Cancelled || !string.IsNullOrEmpty (result.Error) || result.AccessToken == null) {
			DebugUtil.LogJS ("FacebookConnector login failed: " + (result.Cancelled ? "cancelled" : result.Error), DebugTags.CHECK_POINT);
			controller.popup.AlertPopupVC alert = new controller.popup.AlertPopupVC (view.popup.AlertTypes.OK_DESCRIPTION, "INFO".Translate (), "ALERT_LOGIN_FAILED".Translate () + " (Facebook)", true);
			GameManager.instance.popupManager.show (alert);
			return;
		}

		DebugUtil.LogJS ("FacebookConnector login success id: " + result.AccessToken.UserId, DebugTags.CHECK_POINT);
		// Only the token string goes to the server, which finishes the sign-in.
		GameManager.instance.serverConnector.loginFacebook (result.AccessToken.TokenString);
	}

	private void onAppRequestResult(IAppRequestResult result) {
		DebugUtil.LogJS ("FacebookConnector appInvite cancelled: " + result.Cancelled + " error: " + result.Error, DebugTags.CHECK_POINT);
	}
}
