/*
 * Handles account linking and sign-in through Facebook, Google Play Games and email. init
 * subscribes to seven Messenger events, hides the platform panels the social manager reports as
 * unavailable, and sets the Facebook, Play Games and mail panels from the current state. It then
 * wires each button to a connector call or a server request. Replies come back through the
 * handlers, which refresh the panels and the header stats, and destroy removes the same seven
 * subscriptions. Email and password inputs pass through emailControl and passwordControl before
 * any request is sent, and each shows its own alert on failure.
 */
namespace controller.popup
{
	using UnityEngine;
	using UnityEngine.Events;
	using SimpleJSON;

	using view.popup;

	public class LoginPopupVC : BasePopupVC<LoginPopupVP>, IPopupViewController
	{
		/// <summary>
		/// Cached in init and used by the button delegates and onLogoutGoogle, so it is unset until
		/// init runs.
		/// </summary>
		private SocialManager _socialManager;
		
		public LoginPopupVC()
		{
		}

		public void init()
		{	
			createView("LoginPopup");
			Messenger.AddListener<bool>(PlayGamesRequests.Authenticate, onPlayGamesAuth);
			Messenger.AddListener<JSONClass>("login_email", onLoginEmailResponse);
			Messenger.AddListener<JSONClass>("reset_email_password", onEmailResetResponse);
			Messenger.AddListener<JSONClass>("register_email", onRegisterEmailResponse);
			Messenger.AddListener<JSONClass>("login_facebook", onLoginFacebook);
			Messenger.AddListener<JSONClass>("choose_account", onAccountChanged);
			Messenger.AddListener<JSONClass>("logout_google", onLogoutGoogle);
			
			_socialManager = GameManager.instance.socialManager;
			
			if(!_socialManager.isPlatformAvailable(SocialPlatforms.GooglePlay)) {
				this.view.googlePanel.gameObject.SetActive(false);
			}
			
			if(!_socialManager.isPlatformAvailable(SocialPlatforms.GameCenter)) {
				this.view.gameCenterPanel.gameObject.SetActive(false);
			}
			
			// When Facebook is logged in, the panel gets the user and the club's fb_id; otherwise
			// both are null.
			if(_socialManager.facebookConnector.isLoggedIn()) {
				string fb_id = GameManager.instance.clubProxy.myClub.fb_id;
				this.view.facebookPanelControl(GameManager.instance.userProxy.myUser, fb_id);
			} else {
				this.view.facebookPanelControl(null, null);
			}
			
			this.view.playGamesPanelControl();
			this.view.mailPanelControl(GameManager.instance.userProxy.myUser);
						
			this.view.closeBtn.onClick.AddListener(
				delegate() {
					GameManager.instance.popupManager.removePopupById(getId());
				}
			);

			this.view.fbLoginBtn.onClick.AddListener(
				delegate() {
					_socialManager.facebookConnector.login();
				}
			);

			// Logout happens locally: the connector logs out, the header stats refresh and the
			// panel is redrawn with the user but a null fb_id.
			this.view.fbLogutBtn.onClick.AddListener(
				delegate() {
					_socialManager.facebookConnector.logout();
					GameManager.instance.viewManager.header.view.updateStats();
					this.view.facebookPanelControl(GameManager.instance.userProxy.myUser, null);
				}
			);
			
			// The Game Center button calls the same Play Games authenticate as the Google button,
			// and the result arrives through onPlayGamesAuth.
			this.view.gameCenterLoginBtn.onClick.AddListener(
				delegate() {
					_socialManager.playGamesConnector.authenticate();
				}
			);
			
			this.view.googleLoginBtn.onClick.AddListener(
				delegate() {
					_socialManager.playGamesConnector.authenticate();
				}
			);
			
			// Google logout goes to the server first; the local sign-out happens in onLogoutGoogle
			// when the reply arrives.
			this.view.googleLogoutBtn.onClick.AddListener(
				delegate() {
					GameManager.instance.serverConnector.logoutGoogle();
				}
			);
			
			// The || short-circuits, so a bad email shows only the email alert and the password is
			// not checked.
			this.view.loginPanelLoginBtn.onClick.AddListener(
				delegate() {
					// MAIL, PASS VALIDATION
					if (!emailControl(this.view.loginPanelMailInput.text) || !passwordControl(this.view.loginPanelPassInput.text)) return;
					GameManager.instance.serverConnector.loginEmail(this.view.loginPanelMailInput.text, this.view.loginPanelPassInput.text);
				}
			);
			
			// Resetting a password needs only a valid email, not the password field.
			this.view.loginPanelLostPassBtn.onClick.AddListener(
				delegate() {
					if (!emailControl(this.view.loginPanelMailInput.text)) return;
					GameManager.instance.serverConnector.resetEmailPassword(this.view.loginPanelMailInput.text);
				}
			);
			
			// Register checks run in order: email, password, then confirmation match. The first
			// failure shows its alert and stops, so at most one alert appears per click.
			this.view.registerPanelSaveBtn.onClick.AddListener(
				delegate() {
					// MAIL, PASS VALIDATION
					if (!emailControl(this.view.registerPanelMailInput.text) || !passwordControl(this.view.registerPanelPassInput.text)) return;
					
					// CHECK CONFIRM PASS INPUT
					if (this.view.registerPanelPassInput.text != this.view.registerPanelConfirmPassInput.text) {
						AlertPopupVC popup = new AlertPopupVC(AlertTypes.OK_DESCRIPTION, "INFO", "LOGIN_CHECK_YOUR_PASS");
						GameManager.instance.popupManager.show(popup);
						return;
					}
					
					GameManager.instance.serverConnector.registerEmail(this.view.registerPanelMailInput.text, this.view.registerPanelPassInput.text);
				}
			);
        }
		
		/// <summary>
		/// Returns true for a valid address; otherwise it shows the LOGIN_WRONG_MAIL alert and
		/// returns false, so callers need only return.
		/// </summary>
		private bool emailControl(string email)	{
			// MAIL VALIDATION
			if (!email.IsValidEMail()) {
				AlertPopupVC alert = new AlertPopupVC(AlertTypes.OK_DESCRIPTION, "INFO", "LOGIN_WRONG_MAIL");
				GameManager.instance.popupManager.show(alert);
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Shows an alert and returns false for an invalid password.
		/// </summary>
		private bool passwordControl(string password)	{
			// PASS VALIDATION
			if (!password.isValidPassword()) {
				AlertPopupVC alert = new AlertPopupVC(AlertTypes.OK_DESCRIPTION, "INFO", "LOGIN_INVALID_PASS");
				GameManager.instance.popupManager.show(alert);
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// A failed login leaves the login panel open behind an alert; success hides that panel and
		/// redraws the mail panel for the signed-in user.
		/// </summary>
		private void onLoginEmailResponse(JSONClass result)
		{
			if (!result["success"].AsBool) {
				AlertPopupVC popup = new AlertPopupVC(AlertTypes.OK_DESCRIPTION, "INFO", "LOGIN_CHECK_YOUR_MAIL_PASS");
				GameManager.instance.popupManager.show(popup);
				return;
			}
			
			this.view.loginMailPanel.gameObject.SetActive(false);
			this.view.mailPanelControl(GameManager.instance.userProxy.myUser);
		}

		private void onEmailResetResponse(JSONClass result)
		{
			// This alert appears whatever the server returns; success is not checked here.
			AlertPopupVC popup = new AlertPopupVC(AlertTypes.OK_DESCRIPTION, "INFO", "LOGIN_MAIL_VERIFICATION");
			GameManager.instance.popupManager.show(popup);

			this.view.loginMailPanel.gameObject.SetActive(false);
		}

		private void onRegisterEmailResponse(JSONClass result)
		{
			// A refused registration (an address already in use, say) keeps the register panel open.
			if (!result["success"].AsBool) {
				AlertPopupVC failed = new AlertPopupVC(AlertTypes.OK_DESCRIPTION, "INFO", "LOGIN_CHECK_YOUR_MAIL_PASS");
				GameManager.instance.popupManager.show(failed);
				return;
			}

			AlertPopupVC popup = new AlertPopupVC(AlertTypes.OK_DESCRIPTION, "INFO", "LOGIN_MAIL_VERIFICATION");
			GameManager.instance.popupManager.show(popup);
			
			this.view.registerMailPanel.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// The success flag is not read; the panel and header are redrawn from the current state
		/// either way.
		/// </summary>
		public void onPlayGamesAuth(bool success) {
			this.view.playGamesPanelControl();
			GameManager.instance.viewManager.header.view.updateStats();
		}

		public void destroy()	{
			Messenger.RemoveListener<bool>(PlayGamesRequests.Authenticate, onPlayGamesAuth);
			Messenger.RemoveListener<JSONClass>("login_email", onLoginEmailResponse);
			Messenger.RemoveListener<JSONClass>("register_email", onRegisterEmailResponse);
			Messenger.RemoveListener<JSONClass>("reset_email_password", onEmailResetResponse);
			Messenger.RemoveListener<JSONClass>("login_facebook", onLoginFacebook);
			Messenger.RemoveListener<JSONClass>("choose_account", onAccountChanged);
			Messenger.RemoveListener<JSONClass>("logout_google", onLogoutGoogle);
		}

		public PopupTypes getType()
		{
			return PopupTypes.LOGIN;
		}
		
		public GameObject getView()
		{
			return this.view.gameObject;
		}

		/// <summary>
		/// As on the logged-in path in init, the panel is drawn from the club's fb_id and the
		/// header stats refresh; the result's contents are not read.
		/// </summary>
		private void onLoginFacebook(JSONClass result) {
			string fb_id = GameManager.instance.clubProxy.myClub.fb_id;
			this.view.facebookPanelControl(GameManager.instance.userProxy.myUser, fb_id);
			GameManager.instance.viewManager.header.view.updateStats();
		}
		
		private void onAccountChanged(JSONClass result) {
			// A choose_account reply shows this same controller again through the popup manager.
			GameManager.instance.popupManager.show(this,true);
		}

		private void onLogoutGoogle(JSONClass result) {
			// Runs on the server's logout_google reply: the connector signs out, then the header
			// and the Play Games panel refresh.
			_socialManager.playGamesConnector.signOut();
			GameManager.instance.viewManager.header.view.updateStats();
			this.view.playGamesPanelControl();
		}

		int IPopupViewController.getId ()
		{
			return this.getId ();
		}
		
		void IPopupViewController.setId (int id)
		{
			this.setId (id);
		}
		
		string IPopupViewController.getCustomId ()
		{
			return this.getCustomId ();
		}
		
		void IPopupViewController.setCustomId (string customId)
		{
			this.setCustomId (customId);
		}
	}
}
