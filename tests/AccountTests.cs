/*
 * Drives the account, settings and report flows through a GameHarness: each test boots the game,
 * clicks objects by path, reads their texts back and checks what the fake server received through
 * received(cmd), whose entries carry a "data" object. openFromMenu gives the shared start (leave
 * the Overview, open the header menu, press one button) and alert reads and dismisses the alert so
 * the next click reaches the screen beneath it. The Google Play and Facebook tests sign a test
 * user in and reset it in finally, so a failed assertion cannot leave a signed-in user for later
 * tests. Most tests end by checking that h.errors stayed empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests
{
	/// <summary>Boots, leaves the Overview (the header is hidden there) and opens a header menu popup.</summary>
	static GameHarness openFromMenu(string btn)
	{
		// The harness is returned undisposed; each caller owns it through its using block.
		GameHarness h = new GameHarness();
		h.click("OverviewScreen(Clone)/leagueBtn");
		h.click("menuBtn");
		h.click("headerMenu/" + btn);
		return h;
	}

	static string alert(GameHarness h)
	{
		// The text is read before OK is pressed, because OK closes the popup and its text object
		// with it; pressing OK also clears the way, so a later alert() reads the next alert and
		// not a stale one.
		string desc = h.text("AlertPopup(Clone)/descTxt");
		h.click("AlertPopup(Clone)/okBtn");
		return desc;
	}

	/// <summary>Types into a field (as the host's "type", without waiting for frames: typing sends nothing).</summary>
	static void type(GameHarness h, string input, string text) { Host.find(input).GetComponent<InputField>().text = text; }

	/// <summary>
	/// The label flips between "Login" and "Logged in", as the Google Play and Facebook tests show.
	/// </summary>
	static string loginBtnText(GameHarness h) { return h.text("headerMenu/loginBtn/Text"); }

	[Fact]
	public void mailLoginRejectsMalformedAddressThenAWrongPassword()
	{
		using (GameHarness h = openFromMenu("loginBtn")) {
			// Before any login, the mail panel shows that no address is registered.
			Assert.Equal("No e-mail address registered", h.text("mailPanel/mailDescTxt"));
			h.click("mailLoginBtn");
			// The address has no '@', so the check fails on the client before any request is made;
			// the Assert.Empty below proves nothing reached the server.
			type(h, "loginPanelMailInput", "manager.example.com");
			type(h, "loginPanelPassInput", "river123");
			h.click("loginPanelLoginBtn");
			Assert.Equal("Please enter a valid e-mail address.", alert(h));
			Assert.Empty(h.received("login_email"));

			// A well-formed address passes the client check, so the wrong password reaches the
			// server, which refuses it; the single login_email command carries the typed password,
			// and the login form stays open for another try.
			type(h, "loginPanelMailInput", "sam@riverside.example");
			type(h, "loginPanelPassInput", "wrong123");
			h.click("loginPanelLoginBtn");
			Assert.Equal("Please check your e-mail address and password.", alert(h));
			Assert.Equal("wrong123", (string)h.received("login_email").Single()["data"]["password"]);
			Assert.True(h.shows("loginMailPanel/loginPanelLoginBtn"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void registerNeedsAValidPasswordAndItsConfirmationAndResetSendsTheMail()
	{
		using (GameHarness h = openFromMenu("loginBtn")) {
			h.click("mailRegisterBtn");
			type(h, "registerPanelMailInput", "me@harbor.example");
			// "abc" is 3 characters, below the minimum of 6, so the length rule fires even though
			// both fields match.
			type(h, "registerPanelPassInput", "abc");
			type(h, "registerPanelConfirmPassInput", "abc");
			h.click("registerPanelSaveBtn");
			Assert.Equal("The password must be at least 6 characters long, without spaces.", alert(h));
			// The password is now 7 characters but the confirmation is still "abc", so the match
			// check is the one that fails.
			type(h, "registerPanelPassInput", "abcdef1");
			h.click("registerPanelSaveBtn");
			Assert.Equal("The passwords do not match.", alert(h));
			Assert.Empty(h.received("register_email"));

			// With both fields equal, exactly one register_email goes out with address and
			// password, and the register panel closes.
			type(h, "registerPanelConfirmPassInput", "abcdef1");
			h.click("registerPanelSaveBtn");
			Assert.Equal("Please check your mailbox; we have sent you an e-mail.", alert(h));
			JsonNode sent = h.received("register_email").Single()["data"];
			Assert.Equal("me@harbor.example", (string)sent["email"]);
			Assert.Equal("abcdef1", (string)sent["password"]);
			Assert.False(h.shows("registerMailPanel"));

			// A reset needs only the address: the password field is left empty and
			// reset_email_password carries just the email.
			h.click("mailLoginBtn");
			type(h, "loginPanelMailInput", "me@harbor.example");
			h.click("loginPanelLostPassBtn");
			Assert.Equal("Please check your mailbox; we have sent you an e-mail.", alert(h));
			Assert.Equal("me@harbor.example", (string)h.received("reset_email_password").Single()["data"]["email"]);
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void googlePlaySignInLinksTheAccountAndLogoutUnlinksIt()
	{
		try {
			using (GameHarness h = openFromMenu("loginBtn")) {
				// With no user signed in to the platform, the button only shows a failure alert
				// and sends nothing.
				h.click("googleLoginBtn");
				Assert.Equal("Login failed. (Google Play)", alert(h));
				Assert.Empty(h.received("login_google"));

				// The id and name set here are the values later checked in google_id and
				// google_name.
				GooglePlayGames.PlayGamesPlatform.signInForTest("g-77", "Alex Morgan");
				h.click("googleLoginBtn");
				Assert.Equal("You are logged in.", alert(h));
				JsonNode sent = h.received("login_google").Single()["data"];
				Assert.Equal("g-77", (string)sent["google_id"]);
				Assert.Equal("Alex Morgan", (string)sent["google_name"]);
				// The welcome text puts a newline before the player name.
				Assert.Equal("Welcome \nAlex Morgan", h.text("googlePanel/googleDescTxt"));
				Assert.Equal("Logged in", loginBtnText(h));

				// Logout sends exactly one logout_google, brings back the login button, leaves the
				// local user unauthenticated and resets the header label.
				h.click("googleLogoutBtn");
				Assert.Single(h.received("logout_google"));
				Assert.True(h.shows("googlePanel/googleLoginBtn"));
				Assert.False(Social.localUser.authenticated);
				Assert.Equal("Login", loginBtnText(h));
				Assert.Empty(h.errors);
			}
		} finally {
			// Passing nulls signs the test user out again, even when an assertion above has
			// thrown.
			GooglePlayGames.PlayGamesPlatform.signInForTest(null, null);
		}
	}

	[Fact]
	public void facebookSignInLinksTheClub()
	{
		try {
			using (GameHarness h = openFromMenu("loginBtn")) {
				h.click("fbLoginBtn");
				Assert.Equal("Login failed. (Facebook)", alert(h));
				Assert.Empty(h.received("login_facebook"));

				// The token given here is the one sent in login_facebook's "token" field.
				Facebook.Unity.FB.signInForTest("fb-user-5", "fb-token-5");
				h.click("fbLoginBtn");
				Assert.Equal("fb-token-5", (string)h.received("login_facebook").Single()["data"]["token"]);
				Assert.Equal("Harbor Manager", h.text("fbPanel/facebookDescTxt"));
				Assert.True(h.shows("fbPanel/fbLogutBtn"));
				// After the server's reply, the club record carries a Facebook id.
				Assert.False(string.IsNullOrEmpty(h.game.clubProxy.myClub.fb_id));
				Assert.Equal("Logged in", loginBtnText(h));
				Assert.Empty(h.errors);
			}
		} finally {
			// Signs the test user out whether or not the test passed.
			Facebook.Unity.FB.signInForTest(null, null);
		}
	}

	[Fact]
	public void linkingAnotherRegisteredAccountLetsThePlayerKeepIt()
	{
		using (GameHarness h = openFromMenu("loginBtn")) {
			h.click("mailLoginBtn");
			type(h, "loginPanelMailInput", "sam@riverside.example");
			type(h, "loginPanelPassInput", "river123");
			// This address belongs to another registered account, so instead of a plain login a
			// popup sets the current club beside the other one with its token count.
			h.click("loginPanelLoginBtn");
			Assert.Equal("Harbor City FC", h.text("ChooseAccountPopup(Clone)/current/currTeamNameTxt"));
			Assert.Equal("Riverside United", h.text("ChooseAccountPopup(Clone)/other/otherTeamNameTxt"));
			Assert.Equal("80", h.text("other/otherTokenTxt"));

			// Keeping the other account sends choose_account with its user id, 1002 (the current
			// user is 1001, as the contact test shows); the header then switches to that club and
			// its 80 tokens.
			h.click("selectOtherBtn");
			Assert.Equal(1002, (int)h.received("choose_account").Single()["data"]["user"]);
			Assert.False(h.shows("ChooseAccountPopup(Clone)"));
			Assert.Equal("Riverside United", h.text("Header(Clone)/content/clubNameTxt"));
			Assert.Equal("80", h.text("rightStatPanel/tokenBtn/Text"));
			// The login popup now shows the address the player logged in with.
			Assert.Equal("Your e-mail: \n sam@riverside.example", h.text("LoginPopup(Clone)/mailPanel/mailDescTxt"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void settingsSwitchesAndQualitySaveAtOnceAndReachSoundAndPush()
	{
		using (GameHarness h = openFromMenu("settingsBtn")) {
			Assert.Equal("Music: on", h.text("musicDescTxt"));
			// Each slider click flips one setting and saves it at once: music off writes "music"
			// as 0 and mutes music only, leaving "sound" at 1 and effects on.
			h.click("musicSlider");
			h.click("notifSlider");
			Assert.Equal("Music: off", h.text("musicDescTxt"));
			Assert.Equal("Notifications: off", h.text("vibrationDescTxt"));
			Assert.Equal(0, PlayerPrefs.GetInt("music"));
			Assert.Equal(1, PlayerPrefs.GetInt("sound"));
			Assert.True(SoundManager.isMusicMuted);
			Assert.False(SoundManager.isSFXMuted);
			// Turning notifications off reaches both push libraries.
			Assert.False(OneSignal.subscription);
			Assert.False(UTNotifications.Manager.Instance.notificationsEnabled);

			Assert.Equal("Medium", h.text("qualityTitleTxt"));
			// Quality steps Medium, High, then wraps to Low, which is stored as 0.
			h.click("changeQualityBtn");
			Assert.Equal("High", h.text("qualityTitleTxt"));
			h.click("changeQualityBtn");
			Assert.Equal("Low", h.text("qualityTitleTxt"));
			Assert.Equal(0, PlayerPrefs.GetInt("quality"));

			// Closing and reopening the popup shows the saved values, not the defaults.
			h.click("UserSettingsPopup(Clone)/frame/closeBtn");
			h.click("menuBtn");
			h.click("headerMenu/settingsBtn");
			Assert.Equal("Music: off", h.text("musicDescTxt"));
			Assert.Equal("Low", h.text("qualityTitleTxt"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void pickingGermanChangesTheTextsAtOnceTellsTheServerAndTheNextStartKeepsIt()
	{
		using (GameHarness h = openFromMenu("settingsBtn")) {
			h.click("changeLangBtn");
			// Each h.screen() line reads "path = text"; the filter keeps the list rows' labels,
			// and the Substring skips the three characters of " = " to leave only the text.
			List<string> languages = h.screen().Where(l => l.Contains("SelectionPopover(Clone)/list") && l.Contains("/v/txt = ")).Select(l => l.Substring(l.IndexOf(" = ") + 3)).ToList();
			Assert.Equal(new List<string> { "English", "Deutsch" }, languages);

			// "#2" picks the second row, "Deutsch"; the choice sends change_lang with "de-DE" and
			// relabels the popup and the header menu without a restart.
			h.click("SelectionPopover(Clone)/list/content/listItemSample(Clone)#2");
			Assert.Equal("de-DE", (string)h.received("change_lang").Single()["data"]["lang_code"]);
			Assert.Equal("Deutsch", h.text("langTitleTxt"));
			Assert.Equal("Sprache", h.text("langDescTxt"));
			Assert.Equal("Musik: an", h.text("musicDescTxt"));
			Assert.Equal("Einstellungen", h.text("headerMenu/settingsBtn/Text"));

			// a new start against the same server: the login brings the choice back before the Overview is filled
			h.boot();
			// After the new boot, the Overview texts are already German.
			Assert.Equal("Qualifiziert", h.text("OverviewScreen(Clone)/cupBtn/cupInfoTxt"));
			Assert.Equal("Liga", h.text("OverviewScreen(Clone)/leagueBtn/Text"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void contactMailCarriesClubUserAndIdAndTheDevelopmentLabelFollowsTheConfig()
	{
		List<string> log = new List<string>();
		// OpenURL shows up as a log line starting "Application.OpenURL: ", so the test collects
		// log messages to read the URL.
		Application.LogCallback onLog = (message, stack, type) => log.Add(message);
		Application.logMessageReceived += onLog;
		try {
			using (GameHarness h = openFromMenu("settingsBtn")) {
				Assert.True(h.shows("UserSettingsPopup(Clone)/devTxt"));
				h.click("contactBtn");
				// '+' becomes a space before unescaping, because the body is form-encoded;
				// unescaping first would turn an encoded "%2B" into a '+' that the Replace would
				// then wrongly turn into a space.
				string url = System.Uri.UnescapeDataString(log.Single(l => l.StartsWith("Application.OpenURL: ")).Replace('+', ' '));
				Assert.StartsWith("Application.OpenURL: mailto:support@studio.example?body=", url);
				// The mail body holds club name, user name and user id 1001, each on its own line.
				Assert.Contains("\nHarbor City FC\nharbor_manager\n1001\n", url);

				h.click("UserSettingsPopup(Clone)/frame/closeBtn");
				// The flag is changed while the popup is closed; reopening shows that the label
				// follows the config value read at open.
				h.game.config.current.isDevelopment = false;
				h.click("menuBtn");
				h.click("headerMenu/settingsBtn");
				Assert.False(h.shows("UserSettingsPopup(Clone)/devTxt"));
			}
		} finally {
			// Unsubscribes so later tests do not log into this list.
			Application.logMessageReceived -= onLog;
		}
	}

	[Fact]
	public void reportFromTeamDetailSendsUserReportForThatTeam()
	{
		using (GameHarness h = new GameHarness()) {
			h.click("OverviewScreen(Clone)/leagueBtn");
			// "#2" is the second standing row, another club, so its detail popup offers a report
			// button.
			h.click("standingItem(Clone)/detailBtn#2");
			h.click("reportBtn");
			// The report button stays hidden until an issue is chosen.
			Assert.False(h.shows("UserReportPopup(Clone)/reportBtn"));
			h.click("UserReportPopup(Clone)/changeBtn");
			h.click("SelectionPopover(Clone)/list/content/listItemSample(Clone)#2");
			Assert.Equal("Offensive manager name", h.text("UserReportPopup(Clone)/issueTxt"));
			h.click("UserReportPopup(Clone)/reportBtn");

			JsonNode sent = h.received("user_report").Single()["data"];
			Assert.Equal("REPORT_ISSUE_MANAGER_NAME", (string)sent["issue"]);
			// The sent team_id must equal the open detail popup's teamId; afterwards only the
			// report popup closes and the team detail stays.
			controller.popup.TeamDetailPopupVC detail = (controller.popup.TeamDetailPopupVC)h.game.popupManager.getPopupsByType(controller.popup.PopupTypes.TEAM_DETAIL).Single();
			Assert.Equal(detail.teamId, (int)sent["team_id"]);
			Assert.False(h.shows("UserReportPopup(Clone)"));
			Assert.True(h.shows("TeamDetailPopup(Clone)"));
			Assert.Empty(h.errors);
		}
	}
}
