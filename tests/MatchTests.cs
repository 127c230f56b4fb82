using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using controller;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests
{
	const string Match = "MatchScreen(Clone)/";

	/// <summary>The server stand-in's data file with its match state edited, written apart for one boot.</summary>
	static string data(Action<JsonObject> editMatch)
	{
		// Only the match_state object of the data is passed to the edit.
		return GameHarness.editedData(state => editMatch(state["match_state"].AsObject()));
	}

	/// <summary>Opens the match centre as a player does: leave the Overview, then menu, match.</summary>
	static void openMatch(GameHarness h)
	{
		h.click("OverviewScreen(Clone)/leagueBtn");
		h.click("menuBtn");
		// The waits let the menu's slide end before the next tap is handled.
		h.act("wait 0.3");
		h.click("matchBtn");
		h.act("wait 0.3");
	}

	/// <summary>A push of the server stand-in that no request of the client causes.</summary>
	static void push(GameHarness h, string cmd, JsonObject payload)
	{
		typeof(GameServer.Server).GetMethod("push", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(h.server, new object[] { cmd, payload });
		h.act("wait 0.2");
	}

	static string[] highlights(GameHarness h)
	{
		// Reads the player text of each shown highlight row, in scene order.
		return Host.activeObjects().Where(o => o.path.Contains("highlightPage/eventList/content/eventItem(Clone)/") && o.path.EndsWith("PlayerTxt"))
			.Select(o => o.go.GetComponent<Text>().text).ToArray();
	}

	static bool liveBarShown(GameHarness h)
	{
		return h.shows("Header(Clone)/liveMatchBar/gotoMatchBtn");
	}

	//JOBS

	[Fact]
	public void noMatchAlertLeadsToTheOverview()
	{
		// A match_id of -1 gives no match: the alert has no close button, and OK leads to the
		// Overview.
		using (GameHarness h = new GameHarness(dataFile: data(m => m["match_id"] = -1))) {
			openMatch(h);
			Assert.Equal(ViewType.Match, h.game.viewManager.currentViewType);
			Assert.Equal("ALERT_NO_MATCH".Translate(), h.text("AlertPopup(Clone)/descTxt"));
			Assert.False(h.shows("AlertPopup(Clone)/frame/closeBtn"));
			h.click("AlertPopup(Clone)/okBtn");
			Assert.Equal(ViewType.Overview, h.game.viewManager.currentViewType);
			Assert.False(h.shows("AlertPopup(Clone)"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void startMatchPlaysTheEventsToTheFinalScore()
	{
		using (GameHarness h = new GameHarness()) {
			openMatch(h);
			Assert.Equal("Harbor City FC", h.text(Match + "homeNameTxt"));
			Assert.Equal("Northgate Athletic", h.text(Match + "visitorNameTxt"));
			Assert.Equal("Starting soon", h.text("highlightPage/timeStatTxt"));
			Assert.False(liveBarShown(h));

			h.click(Match + "startMatchBtn");
			Assert.Single(h.received("start_match"));
			Assert.True(liveBarShown(h));

			// At the harness's 100 ms event interval, 2.5 s is enough for every event to arrive.
			h.act("wait 2.5");
			Assert.Equal("Match finished", h.text("highlightPage/timeStatTxt"));
			Assert.Equal(new[] { "2", "1" }, new[] { h.text("highlightPage/homeScoreTxt"), h.text("highlightPage/visitorScoreTxt") });
			string[] rows = highlights(h);
			Assert.Equal("Whistle : Kick-off", rows[0]);
			// Three goal rows match the 2 - 1 score.
			Assert.Equal(3, rows.Count(r => r.StartsWith("Goal : ")));
			Assert.Contains(rows, r => r.StartsWith("Yellow card : "));
			Assert.Contains(rows, r => r.StartsWith("Substitution : ") && r.Contains("->"));
			Assert.Equal("90'", h.text(Match + "timeTxt"));
			Assert.NotEqual("", h.text(Match + "speakerTxt"));
			// details and statistics pages
			Assert.Equal("Harbor Arena", h.text("detailsPage/stadNameTxt"));
			Assert.Equal("9000 / 12000", h.text("detailsPage/attendanceValueTxt"));
			Assert.Equal("18 C", h.text("detailsPage/wheatherTxt"));
			Assert.Equal("2", h.text("statisticPage/goalHomeTxt"));
			Assert.Equal("1", h.text("statisticPage/yellowVisitorTxt"));
			Assert.Equal(new[] { "3", "2" }, new[] { h.text("statisticPage/totalShotsHomeTxt"), h.text("statisticPage/totalShotsVisitorTxt") });
			Assert.Equal(new[] { "1", "1" }, new[] { h.text("statisticPage/savesHomeTxt"), h.text("statisticPage/savesVisitorTxt") });
			// the header's live bar follows the match: gone at the end, the score kept
			Assert.False(liveBarShown(h));
			Assert.Equal("2 - 1", h.text("Header(Clone)/content/scoreTxt"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void challengeToggleSendsTheChange()
	{
		using (GameHarness h = new GameHarness()) {
			openMatch(h);
			h.act("toggle " + Match + "homeChallengeToggle");
			// The toggle sends change_challenge at once and updates the match proxy. The visitor's
			// toggle is not interactable for this club.
			Assert.True((bool)h.received("change_challenge").Single()["data"]["challenge"]);
			Assert.True(h.game.matchProxy.match.home_challenge);
			Assert.True(Host.find(Match + "homeChallengeToggle").GetComponent<Toggle>().isOn);
			Assert.False(Host.find(Match + "visitorChallengeToggle").GetComponent<Toggle>().interactable);
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void changeTacticOpensTheSquadForTheLiveMatch()
	{
		using (GameHarness h = new GameHarness()) {
			openMatch(h);
			h.click(Match + "changeTacticBtn");
			Assert.Equal(ViewType.Squad, h.game.viewManager.currentViewType);
			// The private _vc field holds the current controller; the Squad opened from the match
			// belongs to fixture 104.
			SquadScreenVC squad = (SquadScreenVC)typeof(ViewManager).GetField("_vc", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(h.game.viewManager);
			Assert.True(squad.isLiveMatch);
			Assert.Equal(104, squad.fixtureId);
		}
	}

	[Fact]
	public void flickShotPanelShowsAndOnlyThenTheResult()
	{
		using (GameHarness h = new GameHarness()) {
			openMatch(h);
			Assert.False(h.shows(Match + "flickShot"));
			push(h, "flick_shot", new JsonObject { ["type"] = "penalty", ["isShooter"] = true });
			Assert.True(h.shows(Match + "flickShot/middleSideBtn"));

			push(h, "shoot_flick_shot_result", new JsonObject { ["result"] = "goal" });
			// While the panel is shown, a result push is reported in an alert.
			Assert.Equal("result: goal", h.text("AlertPopup(Clone)/descTxt"));
			h.click("AlertPopup(Clone)/okBtn");

			h.click(Match + "flickShot/leftSideBtn");
			// Choosing a side hides the panel, and after that a result push brings no alert.
			Assert.False(h.shows(Match + "flickShot"));
			push(h, "shoot_flick_shot_result", new JsonObject { ["result"] = "goal" });
			Assert.False(h.shows("AlertPopup(Clone)"));
			Assert.Empty(h.errors);
		}
	}

	//RULES

	[Fact]
	public void challengeAlreadySetIsNotSentAgain()
	{
		// A challenge already set in the data shows the toggle on without sending
		// change_challenge.
		using (GameHarness h = new GameHarness(dataFile: data(m => m["home_challenge"] = true))) {
			openMatch(h);
			Assert.True(Host.find(Match + "homeChallengeToggle").GetComponent<Toggle>().isOn);
			Assert.Empty(h.received("change_challenge"));
		}
	}

	[Fact]
	public void aFinishedMatchGivesWayToMyNextAndANewMatchRebuildsTheScreenForItsTeam()
	{
		using (GameHarness h = new GameHarness()) {
			openMatch(h);
			h.click(Match + "startMatchBtn");
			h.act("wait 2.5");

			// the finished match stays the match state, on the standard team
			Assert.Equal((104, 2), (h.game.matchProxy.match.match_id, h.game.matchProxy.match.status));
			Assert.Equal("Match finished", h.text("highlightPage/timeStatTxt"));
			Assert.Equal("standard", h.game.teamProxy.myCurrentTeam.type);

			// finished: the match centre alerts again
			h.click("menuBtn");
			h.act("wait 0.3");
			h.click("squadBtn");
			h.click("menuBtn");
			h.act("wait 0.3");
			h.click("matchBtn");
			Assert.Equal("ALERT_NO_MATCH".Translate(), h.text("AlertPopup(Clone)/descTxt"));

			// a new login hands my next coming fixture, the U21 one (202), not started; the screen is built for its team
			h.boot();
			openMatch(h);
			Assert.Equal((202, 0), (h.game.matchProxy.match.match_id, h.game.matchProxy.match.status));
			Assert.Equal("Starting soon", h.text("highlightPage/timeStatTxt"));
			Assert.Equal("u21", h.game.teamProxy.myCurrentTeam.type);
			h.click(Match + "startMatchBtn");
			h.act("wait 2.5");
			Assert.Equal((202, 2), (h.game.matchProxy.match.match_id, h.game.matchProxy.match.status));
			// the highlights are this match's only
			string[] shown = { "GOAL", "INJURY", "RED_CARD", "YELLOW_CARD", "PENALTY", "REPLACE_PROCESS", "WHISTLE" };
			// The row count equals the number of this match's events of the shown types, so no
			// rows from the first match remain.
			Assert.Equal(h.game.matchProxy.match.event_groups.SelectMany(g => g.events).Count(e => shown.Contains(e.type)), highlights(h).Length);
			Assert.Empty(h.errors);
		}
	}
}
