using System.Linq;
using controller;
using controller.popup;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HeaderTests
{
	/// <summary>Opens the squad's tactics by the header's page arrows and changes the mentality.</summary>
	static float editTactics(GameHarness h)
	{
		// Two next arrows from the squad's first page reach its third page, the one holding the
		// mentality slider.
		h.menu("squadBtn");
		h.click("scrollArrows/nextBtn");
		h.click("scrollArrows/nextBtn");
		float before = Host.find("mentalitySlider").GetComponent<Slider>().value;
		// The target is 2 when the slider stood at 1 and 1 otherwise, so the value always changes:
		// 1 becomes 2, and 0 or 3 becomes 1. Callers rebuild the edited value from the returned
		// one with the same rule.
		h.act("slide mentalitySlider " + (before == 1 ? 2 : 1));
		return before;
	}

	static ViewType current(GameHarness h) { return h.game.viewManager.currentViewType; }

	static bool highlighted(GameHarness h, string btn)
	{
		// A button counts as highlighted only when its Image holds the very sprite the header view
		// keeps as menuItemSelectedSpr.
		return Host.find("headerMenu/" + btn).GetComponent<Image>().sprite == h.game.viewManager.header.view.menuItemSelectedSpr;
	}

	/// <summary>Starts the next match from the match screen and waits for its last event.</summary>
	static void playMatch(GameHarness h, bool toTheEnd)
	{
		h.menu("matchBtn");
		h.click("startMatchBtn");
		// With toTheEnd, waits in 0.1 s steps while the match status is 1, at most 100 steps.
		// Without it, returns right after the start with the status as it then is.
		for (int i = 0; toTheEnd && i < 100 && h.game.matchProxy.match.status == 1; i++)
			h.act("wait 0.1");
	}

	[Fact]
	public void menuButtonsOpenTheirScreensAndHighlightThem()
	{
		using (GameHarness h = GameHarness.onLeague()) {
			Assert.True(highlighted(h, "leagueBtn"));
			// Cup and champions both open a Cup view. The list ends on the Overview, whose header
			// is hidden: its CanvasGroup alpha is checked to be 0 after the loop.
			var buttons = new (string btn, ViewType type)[] {
				("squadBtn", ViewType.Squad), ("matchBtn", ViewType.Match), ("trainingBtn", ViewType.Training),
				("cupBtn", ViewType.Cup), ("champBtn", ViewType.Cup), ("staffBtn", ViewType.Staff),
				("transferBtn", ViewType.Transfer), ("clubBtn", ViewType.Club), ("financeBtn", ViewType.Finance),
				("fixtureBtn", ViewType.Fixture), ("leagueBtn", ViewType.Standing), ("overviewBtn", ViewType.Overview)
			};
			// Tapped with the menu closed, a button is handled at once (no slide to wait for).
			foreach (var (btn, type) in buttons) {
				h.click("headerMenu/" + btn);
				Assert.Equal(type, current(h));
				Assert.True(highlighted(h, btn), btn);
			}
			Assert.Equal(0f, h.game.viewManager.header.view.GetComponent<CanvasGroup>().alpha);

			// The Overview's league button brings the header back before the menu is used again.
			h.click("OverviewScreen(Clone)/leagueBtn");
			Assert.Empty(h.errors);
			// The Ground scene is an engine scene that is not written: only the change to it is checked.
			h.menu("groundBtn");
			Assert.Equal(ViewType.Ground, current(h));
		}
	}

	[Fact]
	public void historyWalksBackAndForthWithoutRepeatsOrTheOverview()
	{
		using (GameHarness h = GameHarness.onLeague()) {
			ViewManager vm = h.game.viewManager;
			// The Overview is not a history entry, so going back from the first screen after it
			// leaves the Standing screen in place.
			h.click("prevScreenBtn");
			Assert.Equal(ViewType.Standing, current(h));

			// The selected button only closes the menu.
			IViewController standing = vm.getCurrentView();
			h.menu("leagueBtn");
			// Same instance: choosing the selected screen again neither rebuilds nor replaces its
			// controller.
			Assert.Same(standing, vm.getCurrentView());
			Assert.False(vm.header.view.isMenuShown);

			// Cup and champions are two entries; going back and elsewhere drops the forward ones.
			h.menu("staffBtn");
			h.menu("champBtn");
			h.click("prevScreenBtn");
			Assert.Equal(ViewType.Staff, current(h));
			// Going to cup after stepping back from champions drops the champions entry, so next
			// leads back to cup rather than champions.
			h.menu("cupBtn");
			h.click("prevScreenBtn");
			h.click("nextScreenBtn");
			Assert.Equal("cup", ((CupScreenVC)vm.getCurrentView()).leagType);
			h.menu("champBtn");
			h.click("prevScreenBtn");
			Assert.Equal("cup", ((CupScreenVC)vm.getCurrentView()).leagType);
			// Back from champions lands on the cup entry, and the header marks the cup button, not
			// the champions one.
			Assert.True(highlighted(h, "cupBtn"));

			// At most five entries: Standing, Staff, cup, champions, Club, Finance keeps the last five.
			h.click("nextScreenBtn");
			// Trace: next reaches champions, then Club and Finance make six entries. Only the last
			// five are kept (Staff, cup, champions, Club, Finance). Four backs reach Staff, and
			// the fifth finds nothing older because Standing was dropped.
			h.menu("clubBtn");
			h.menu("financeBtn");
			for (int i = 0; i < 5; i++)
				h.click("prevScreenBtn");
			Assert.Equal(ViewType.Staff, current(h));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void leavingUnsavedChangesAsksAndYesSavesBeforeReloading()
	{
		using (GameHarness h = GameHarness.onLeague()) {
			// The mentality value now shown, derived from the value before the edit.
			int edited = editTactics(h) == 1 ? 2 : 1;
			Assert.True(h.shows("leftSavePanel/saveBtn"));
			IViewController squad = h.game.viewManager.getCurrentView();

			h.menu("trainingBtn");
			Assert.Equal("Do you want to save your changes?", h.text("AlertPopup(Clone)/descTxt"));
			// The prompt holds the navigation: the Squad stays current until the alert is
			// answered.
			Assert.Equal(ViewType.Squad, current(h));
			h.click("AlertPopup(Clone)/yesBtn");

			// The saved formation carries the new mentality as its strategy's attack value.
			Assert.Equal(edited, (int)h.received("save_formation").Single()["data"]["strategy"]["attack"]);
			Assert.False(h.shows("leftSavePanel"));
			Assert.Equal(ViewType.Squad, current(h));
			// After saving, the Squad is reloaded: a new controller replaces the one shown before.
			Assert.NotSame(squad, h.game.viewManager.getCurrentView());
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void promptNoCancelsTheEditsAndRepeatedPromptsKeepOneHandler()
	{
		using (GameHarness h = GameHarness.onLeague()) {
			float before = editTactics(h);
			h.menu("trainingBtn");
			// Closing the alert by its frame button drops the navigation, so the same menu tap
			// prompts again.
			h.click("AlertPopup(Clone)/frame/closeBtn");
			h.menu("trainingBtn");
			// The screen's handler and the view manager's, once each.
			Assert.Equal(2, h.game.viewManager.header.onSaveComplete.GetInvocationList().Length);

			// No discards the edit: the save panel hides, the title panel returns, nothing is
			// sent, and the slider is back at its value before the edit.
			h.click("AlertPopup(Clone)/noBtn");
			Assert.False(h.shows("leftSavePanel"));
			Assert.True(h.shows("leftTitlePanel"));
			Assert.Empty(h.received("save_formation"));
			Assert.Equal(ViewType.Squad, current(h));
			Assert.Equal(before, ((SquadScreenVC)h.game.viewManager.getCurrentView()).view.tacticPage.mentalitySlider.value);
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void pageMarksLightThePageOfAScreenWithFewerPagesThanTheLast()
	{
		using (GameHarness h = GameHarness.onLeague()) {
			// the squad's third page, then the cup's first of two
			h.menu("squadBtn");
			h.click("scrollArrows/nextBtn");
			h.click("scrollArrows/nextBtn");
			h.menu("cupBtn");
			var marks = Host.activeObjects().Where(o => o.path.EndsWith("pageIndicator/pageTabSampleButton(Clone)"));
			// The marks are read in scene order. The cup shows two and only the first is
			// interactable, so the squad's page index 2 is not carried past the cup's range.
			Assert.Equal(new[] { true, false }, marks.Select(o => o.go.GetComponent<Button>().interactable));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void teamButtonsSwitchTheTeamAndRebuildTheScreen()
	{
		using (GameHarness h = GameHarness.onLeague()) {
			IViewController before = h.game.viewManager.getCurrentView();
			h.menu("u21TeamBtn");
			Assert.Equal("u21", h.game.teamProxy.myCurrentTeam.type);
			Assert.NotSame(before, h.game.viewManager.getCurrentView());
			Assert.Equal(ViewType.Standing, current(h));
			// The switch rebuilds the current screen for the new team, and the selected team's
			// button is disabled until the other team is chosen.
			Assert.False(Host.find("u21TeamBtn").GetComponent<Button>().interactable);

			h.menu("standardTeamBtn");
			Assert.Equal("standard", h.game.teamProxy.myCurrentTeam.type);
			Assert.True(Host.find("u21TeamBtn").GetComponent<Button>().interactable);
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void statBarShowsTheResourcesAndOpensTheStoreOnTheirPage()
	{
		using (GameHarness h = GameHarness.onLeague()) {
			// Money is shown with thousands separators.
			Assert.Equal("500,000", h.text("rightStatPanel/moneyBtn/Text"));
			Assert.Equal("200", h.text("rightStatPanel/condionBtn/Text"));
			h.click("rightStatPanel/moraleBtn");
			// The morale button opens the store popup on page 4.
			Assert.Equal(4, ((StorePopupVC)h.game.popupManager.getPopupsByType(PopupTypes.STORE).Single()).welcomePage);
		}
	}

	[Fact]
	public void connectionMarkFollowsTheSocketAndTheOfflineButtonLogsInAgain()
	{
		using (GameHarness h = GameHarness.onLeague()) {
			Assert.True(h.shows("onlineStatImg"));
			h.server.stop();
			h.act("wait 0.5");
			// Half a second after the socket closes, the header swaps the online mark for the
			// offline button.
			Assert.True(h.shows("offlineStatBtn"));
			Assert.False(h.shows("onlineStatImg"));

			h.startServer();
			// Tapping the offline button logs in again: the new server gets one login and the
			// online mark returns.
			h.click("offlineStatBtn");
			Assert.True(h.shows("onlineStatImg"));
			Assert.Single(h.received("login"));
		}
	}

	[Fact]
	public void liveMatchBarOpensTheMatchAndGoBackReturnsToIt()
	{
		using (GameHarness h = GameHarness.onLeague()) {
			Assert.False(h.shows("liveMatchBar"));
			// Events two seconds apart keep the match live (status 1) while the bar and the
			// screens are checked.
			h.server.eventIntervalMs = 2000;
			playMatch(h, false);
			Assert.Equal(1, h.game.matchProxy.match.status);
			Assert.Contains("Harbor City FC", h.text("liveMatchBar/Text"));

			h.menu("leagueBtn");
			h.click("gotoMatchBtn");
			Assert.Equal(ViewType.Match, current(h));

			// The live squad has the header's back button instead of the title.
			h.click("changeTacticBtn");
			Assert.Equal(ViewType.Squad, current(h));
			h.click("goBackBtn");
			Assert.Equal(ViewType.Match, current(h));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void inboxListsNewestFirstAndOpensWhatAMessageNames()
	{
		using (GameHarness h = GameHarness.onLeague()) {
			Assert.Equal("4", h.text("inboxMessageCountTxt"));
			h.click("inboxBtn");
			h.act("wait 0.5");
			// Opening the inbox clears the unread count and stores the read time as the server's
			// time, within 2 s.
			Assert.Equal("", h.text("inboxMessageCountTxt"));
			Assert.InRange(h.game.settingsProxy.serverTime - PlayerPrefs.GetInt("lastReadTime"), 0, 2);
			// Screen lines read "path = text", so the part after " = " is the shown title.
			var titles = h.screen().Where(l => l.Contains("itemSample(Clone)/titleTxt")).Select(l => l.Split(" = ")[1]);
			Assert.Equal(new[] { "Welcome", "League table", "Next opponent", "Transfer offer" }, titles);
			// The welcome message has no action: the first action button is the league table's.
			Assert.Equal(3, h.screen().Count(l => l.EndsWith("/actionBtn")));

			h.click("actionBtn");
			Assert.Equal(ViewType.Fixture, current(h));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void newMessageAtFullTimeShowsTheBannerForFiveSeconds()
	{
		using (GameHarness h = GameHarness.onLeague()) {
			h.click("inboxBtn");
			// Opening and closing the inbox first marks the messages read, so the full-time
			// message alone makes the count 1.
			h.click("InboxPopup(Clone)/closeBtn");
			h.server.eventIntervalMs = 20;
			playMatch(h, true);
			h.act("wait 0.2");
			Assert.False(h.shows("liveMatchBar"));
			Assert.StartsWith("Full time: Harbor City FC", h.text("notifcationBar/messageTxt"));
			Assert.Equal("1", h.text("inboxMessageCountTxt"));
			Assert.True(h.shows("notifcationBar/selectBtn"));

			// a frame's time is capped at 1/3 s
			for (int i = 0; i < 16; i++) EngineHost.Step(1f / 3);
			Assert.False(h.shows("notifcationBar"));
			Assert.Empty(h.errors);
		}
	}
}
