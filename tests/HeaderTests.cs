using System.Linq;
using controller;
using controller.popup;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HeaderTests
{
	/// <summary>Boots and leaves the Overview (where the header is hidden) by its league button.</summary>
	static GameHarness onLeague()
	{
		GameHarness h = new GameHarness();
		h.click("OverviewScreen(Clone)/leagueBtn");
		return h;
	}

	/// <summary>Opens the menu and taps a button; the tap is handled once the menu's 0.2 s slide ends.</summary>
	static void menu(GameHarness h, string btn)
	{
		h.click("menuBtn");
		h.click("headerMenu/" + btn);
		h.act("wait 0.2");
	}

	/// <summary>Opens the squad's tactics by the header's page arrows and changes the mentality.</summary>
	static float editTactics(GameHarness h)
	{
		menu(h, "squadBtn");
		h.click("scrollArrows/nextBtn");
		h.click("scrollArrows/nextBtn");
		float before = Host.find("mentalitySlider").GetComponent<Slider>().value;
		h.act("slide mentalitySlider " + (before == 1 ? 2 : 1));
		return before;
	}

	static ViewType current(GameHarness h) { return h.game.viewManager.currentViewType; }

	static bool highlighted(GameHarness h, string btn)
	{
		return Host.find("headerMenu/" + btn).GetComponent<Image>().sprite == h.game.viewManager.header.view.menuItemSelectedSpr;
	}

	/// <summary>Starts the next match from the match screen and waits for its last event.</summary>
	static void playMatch(GameHarness h, bool toTheEnd)
	{
		menu(h, "matchBtn");
		h.click("startMatchBtn");
		for (int i = 0; toTheEnd && i < 100 && h.game.matchProxy.match.status != 2; i++)
			h.act("wait 0.1");
	}

	[Fact]
	public void menuButtonsOpenTheirScreensAndHighlightThem()
	{
		using (GameHarness h = onLeague()) {
			Assert.True(highlighted(h, "leagueBtn"));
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

			h.click("OverviewScreen(Clone)/leagueBtn");
			Assert.Empty(h.errors);
			// The Ground scene is an engine scene that is not written: only the change to it is checked.
			menu(h, "groundBtn");
			Assert.Equal(ViewType.Ground, current(h));
		}
	}

	[Fact]
	public void historyWalksBackAndForthWithoutRepeatsOrTheOverview()
	{
		using (GameHarness h = onLeague()) {
			ViewManager vm = h.game.viewManager;
			h.click("prevScreenBtn");
			Assert.Equal(ViewType.Standing, current(h));

			// The selected button only closes the menu.
			IViewController standing = vm.getCurrentView();
			menu(h, "leagueBtn");
			Assert.Same(standing, vm.getCurrentView());
			Assert.False(vm.header.view.isMenuShown);

			// Cup and champions are two entries; going back and elsewhere drops the forward ones.
			menu(h, "staffBtn");
			menu(h, "champBtn");
			h.click("prevScreenBtn");
			Assert.Equal(ViewType.Staff, current(h));
			menu(h, "cupBtn");
			h.click("prevScreenBtn");
			h.click("nextScreenBtn");
			Assert.Equal("cup", ((CupScreenVC)vm.getCurrentView()).leagType);
			menu(h, "champBtn");
			h.click("prevScreenBtn");
			Assert.Equal("cup", ((CupScreenVC)vm.getCurrentView()).leagType);
			Assert.True(highlighted(h, "cupBtn"));

			// At most five entries: Standing, Staff, cup, champions, Club, Finance keeps the last five.
			h.click("nextScreenBtn");
			menu(h, "clubBtn");
			menu(h, "financeBtn");
			for (int i = 0; i < 5; i++)
				h.click("prevScreenBtn");
			Assert.Equal(ViewType.Staff, current(h));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void leavingUnsavedChangesAsksAndYesSavesBeforeReloading()
	{
		using (GameHarness h = onLeague()) {
			int edited = editTactics(h) == 1 ? 2 : 1;
			Assert.True(h.shows("leftSavePanel/saveBtn"));
			IViewController squad = h.game.viewManager.getCurrentView();

			menu(h, "trainingBtn");
			Assert.Equal("Do you want to save your changes?", h.text("AlertPopup(Clone)/descTxt"));
			Assert.Equal(ViewType.Squad, current(h));
			h.click("AlertPopup(Clone)/yesBtn");

			Assert.Equal(edited, (int)h.received("save_formation").Single()["data"]["strategy"]["attack"]);
			Assert.False(h.shows("leftSavePanel"));
			Assert.Equal(ViewType.Squad, current(h));
			Assert.NotSame(squad, h.game.viewManager.getCurrentView());
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void promptNoCancelsTheEditsAndRepeatedPromptsKeepOneHandler()
	{
		using (GameHarness h = onLeague()) {
			float before = editTactics(h);
			menu(h, "trainingBtn");
			menu(h, "trainingBtn");
			// The screen's handler and the view manager's, once each.
			Assert.Equal(2, h.game.viewManager.header.onSaveComplete.GetInvocationList().Length);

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
	public void teamButtonsSwitchTheTeamAndRebuildTheScreen()
	{
		using (GameHarness h = onLeague()) {
			IViewController before = h.game.viewManager.getCurrentView();
			menu(h, "u21TeamBtn");
			Assert.Equal("u21", h.game.teamProxy.myCurrentTeam.type);
			Assert.NotSame(before, h.game.viewManager.getCurrentView());
			Assert.Equal(ViewType.Standing, current(h));
			Assert.False(Host.find("u21TeamBtn").GetComponent<Button>().interactable);

			menu(h, "standardTeamBtn");
			Assert.Equal("standard", h.game.teamProxy.myCurrentTeam.type);
			Assert.True(Host.find("u21TeamBtn").GetComponent<Button>().interactable);
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void statBarShowsTheResourcesAndOpensTheStoreOnTheirPage()
	{
		using (GameHarness h = onLeague()) {
			Assert.Equal("500,000", h.text("rightStatPanel/moneyBtn/Text"));
			Assert.Equal("200", h.text("rightStatPanel/condionBtn/Text"));
			h.click("rightStatPanel/moraleBtn");
			Assert.Equal(4, ((StorePopupVC)h.game.popupManager.getPopupsByType(PopupTypes.STORE).Single()).welcomePage);
		}
	}

	[Fact]
	public void connectionMarkFollowsTheSocketAndTheOfflineButtonLogsInAgain()
	{
		using (GameHarness h = onLeague()) {
			Assert.True(h.shows("onlineStatImg"));
			h.server.stop();
			h.act("wait 0.5");
			Assert.True(h.shows("offlineStatBtn"));
			Assert.False(h.shows("onlineStatImg"));

			h.startServer();
			h.click("offlineStatBtn");
			Assert.True(h.shows("onlineStatImg"));
			Assert.Single(h.received("login"));
		}
	}

	[Fact]
	public void liveMatchBarOpensTheMatchAndGoBackReturnsToIt()
	{
		using (GameHarness h = onLeague()) {
			Assert.False(h.shows("liveMatchBar"));
			h.server.eventIntervalMs = 2000;
			playMatch(h, false);
			Assert.Equal(1, h.game.matchProxy.match.status);
			Assert.Contains("Harbor City FC", h.text("liveMatchBar/Text"));

			menu(h, "leagueBtn");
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
		using (GameHarness h = onLeague()) {
			Assert.Equal("4", h.text("inboxMessageCountTxt"));
			h.click("inboxBtn");
			h.act("wait 0.5");
			Assert.Equal("", h.text("inboxMessageCountTxt"));
			Assert.InRange(h.game.settingsProxy.serverTime - PlayerPrefs.GetInt("lastReadTime"), 0, 2);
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
		using (GameHarness h = onLeague()) {
			h.click("inboxBtn");
			h.click("InboxPopup(Clone)/closeBtn");
			h.server.eventIntervalMs = 20;
			playMatch(h, true);
			h.act("wait 0.2");
			Assert.False(h.shows("liveMatchBar"));
			Assert.StartsWith("Full time: Harbor City FC", h.text("notifcationBar/messageTxt"));
			Assert.Equal("1", h.text("inboxMessageCountTxt"));
			Assert.True(h.shows("notifcationBar/selectBtn"));

			EngineHost.Step(5.1f);
			Assert.False(h.shows("notifcationBar"));
			Assert.Empty(h.errors);
		}
	}
}
