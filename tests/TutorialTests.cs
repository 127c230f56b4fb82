using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>The text of the tutorial's popup that shows (single or speech), null when none shows.</summary>
	static string message(GameHarness h)
	{
		return h.shows("popSingleMsg") ? h.text("popSingleMsg") : h.shows("popSpeechMsg") ? h.text("popSpeechMsg") : null;
	}

	/// <summary>A tap, then the popup's fade-out and the next popup's fade-in (the popup takes no tap meanwhile).</summary>
	static void tap(GameHarness h, string path)
	{
		h.click(path);
		for (int i = 0; i < 100 && running(h) && !h.game.viewManager.mainCanvasTutor.Find("tutLayout").GetComponent<CanvasGroup>().interactable; i++)
			Host.stepFor(0.05f);
	}

	static void next(GameHarness h) { tap(h, h.shows("popSingleMsg") ? "popSingleBtnNext" : "popSpeechBtnNext"); }

	static bool running(GameHarness h) { return h.game.viewManager.mainCanvasTutor.gameObject.activeSelf; }

	/// <summary>Leaves the Overview (the header is hidden there) by its league button.</summary>
	static GameHarness boot(string dataFile = null, string dataPath = null)
	{
		GameHarness h = new GameHarness(dataFile: dataFile, dataPath: dataPath);
		h.click("OverviewScreen(Clone)/leagueBtn");
		return h;
	}

	/// <summary>Starts or continues the tour from the header's button; the menu slides open first.</summary>
	static void launch(GameHarness h)
	{
		h.click("tutorBtn");
		tap(h, "tutorContinue");
	}

	/// <summary>The steps the header's tutorial popup lists.</summary>
	static List<string> listed(GameHarness h)
	{
		h.click("tutorBtn");
		return Host.activeObjects().Where(o => o.path.EndsWith("tutorPopupItem(Clone)/Text"))
			.Select(o => o.go.GetComponent<UnityEngine.UI.Text>().text).ToList();
	}

	/// <summary>The club step: the header's club button, the badge popup saved, the info popup saved.</summary>
	static void walkClubStep(GameHarness h)
	{
		foreach (string control in new[] { "headerMenu/clubBtn", "editBrandBtn", "ClubLogoEditPopup(Clone)/saveBtn", "editModeBtn", "ChangeClubInfoPopup(Clone)/saveBtn" })
			tap(h, control);
	}

	[Fact]
	public void headerButtonOffersTheTourAndARealTapOnThePointedControlMovesOn()
	{
		using (GameHarness h = boot()) {
			Assert.False(h.shows("tutorPopup"));
			Assert.Equal(new[] { "1. Your club", "2. The league table", "3. The fixtures", "4. Your squad", "5. Training", "6. The transfer market", "7. Finance" }, listed(h));
			Assert.Equal("Continue", h.text("tutorContinue/Text"));
			tap(h, "tutorContinue");
			// a step on a header button opens the menu and points at the button
			Assert.True(h.game.viewManager.header.view.isMenuShown);
			Assert.Equal("This is your club. Tap Club to see it.", message(h));
			Assert.True(h.shows("popArrow"));

			tap(h, "headerMenu/clubBtn");
			Assert.Equal(ViewType.Club, h.game.viewManager.currentViewType);
			Assert.Equal("Make the club your own: tap here to edit it.", message(h));
			// the badge popup: no text, only its save moves on
			tap(h, "editBrandBtn");
			Assert.Null(message(h));
			tap(h, "ClubLogoEditPopup(Clone)/saveBtn");
			tap(h, "editModeBtn");
			tap(h, "ChangeClubInfoPopup(Clone)/saveBtn");

			Assert.True(h.game.viewManager.header.view.isMenuShown);
			Assert.Equal("Tap League to see the league table.", message(h));
			tap(h, "headerMenu/leagueBtn");
			Assert.Equal("These are the teams of your league, ranked by points.", message(h));
			next(h);
			Assert.Equal("This is your team's place in the table.", message(h));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void progressIsKeptAndAStartAfterARestartContinuesFromIt()
	{
		string dataPath;
		using (GameHarness h = boot()) {
			launch(h);
			walkClubStep(h);
			Assert.Equal("Tap League to see the league table.", message(h));
			dataPath = EngineHost.persistentDataPath;
		}
		using (GameHarness h = boot(dataPath: dataPath)) {
			Assert.Equal("6", h.text("tutorStepsAt"));
			launch(h);
			Assert.Equal("Tap League to see the league table.", message(h));
			Assert.Empty(h.received("sync"));
		}
	}

	[Fact]
	public void theLastStepEndsTheTourAndSendsItsStateToTheServer()
	{
		using (GameHarness h = boot()) {
			// left at the finance step in an earlier session
			PlayerPrefs.SetInt("TutorStepAt", 6);
			launch(h);
			Assert.Equal("Tap Finance to see your club's money.", message(h));
			tap(h, "headerMenu/financeBtn");
			for (int i = 0; i < 4; i++) next(h);
			h.act("wait 0.3");

			Assert.False(running(h));
			JsonNode sent = h.received("sync").Single()["data"];
			Assert.Equal(1, (int)sent["tutor_presented"]);
			Assert.Equal(0, (int)sent["tutor_step"]);
			Assert.False(h.shows("tutorBtn"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void aTapOnThePointedButtonDuringTheFadeInLetsTheNextPopupFadeInInFull()
	{
		using (GameHarness h = boot()) {
			CanvasGroup tutLayout = h.game.viewManager.mainCanvasTutor.Find("tutLayout").GetComponent<CanvasGroup>();
			h.click("tutorBtn");
			Host.run(new[] { "click", "tutorContinue" });
			// frames of 1/30 s until the popup on the club button starts its 0.6 s fade-in
			for (int i = 0; i < 100 && message(h) == null; i++)
				EngineHost.Step(1f / 30);
			Host.run(new[] { "click", "headerMenu/clubBtn" });
			// 0.4 s of fade-out, then the next popup fades in for 0.6 s, taking no tap meanwhile
			for (int i = 0; i < 22; i++)
				EngineHost.Step(1f / 30);
			Assert.Equal("Make the club your own: tap here to edit it.", message(h));
			Assert.False(tutLayout.interactable);
			for (int i = 0; i < 15; i++)
				EngineHost.Step(1f / 30);
			Assert.True(tutLayout.interactable);
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void skipHidesTheTourAndAStartComesBackToTheSameStep()
	{
		using (GameHarness h = boot()) {
			launch(h);
			h.click("popSingleBtnSkip");
			Assert.False(running(h));
			Assert.Empty(h.received("sync"));
			Assert.Equal("7", h.text("tutorStepsAt"));

			launch(h);
			Assert.Equal("This is your club. Tap Club to see it.", message(h));
		}
	}

	[Fact]
	public void countAndListFollowTheStepsThatApplyAndAnIndexPastTheEndStartsOver()
	{
		string data = GameHarness.editedData(state => state["transfer"]["auction_players"] = new JsonArray());

		using (GameHarness h = boot(dataFile: data)) {
			// no auction player: no transfer step
			Assert.Equal("6", h.text("tutorStepsAt"));
			Assert.Equal(new[] { "1. Your club", "2. The league table", "3. The fixtures", "4. Your squad", "5. Training", "6. Finance" }, listed(h));
			h.click("tutorPopup");

			// saved when the transfer step still applied: past the end of six steps
			PlayerPrefs.SetInt("TutorStepAt", 6);
			launch(h);
			Assert.Equal("This is your club. Tap Club to see it.", message(h));
		}
	}
}
