/*
 * Tests for the overview screen and the friendly-match popup. Each test boots a GameHarness,
 * sometimes on data changed through editedData. It clicks or acts by hierarchy path, then checks
 * shown text, the popups held by popupManager, the messages the server received, and logged
 * errors. removeComing prunes coming fixtures from that data. newsItems lists the news strip's
 * children in sibling order, html turns an item's circle colour into a hex string, and popups
 * filters the open popups by type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using controller;
using controller.popup;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OverviewTests
{
	/// <summary>
	/// Path prefix that roots a lookup at the overview screen instance.
	/// </summary>
	const string Overview = "OverviewScreen(Clone)/";

	/// <summary>Removes my team's (11) coming fixtures but those kept.</summary>
	static void removeComing(JsonObject state, params int[] kept)
	{
		// The fixtures array is edited in place.
		JsonArray fixtures = state["fixtures"].AsArray();
		// Status 0 marks a coming fixture. The matches are copied with ToList first so removing
		// them does not change the array while it is being enumerated. With no kept ids, every
		// coming fixture of team 11 is removed.
		foreach (JsonObject f in fixtures.Cast<JsonObject>().Where(f => (int)f["status"] == 0 && ((int)f["home"] == 11 || (int)f["visitor"] == 11) && !kept.Contains((int)f["id"])).ToList())
			fixtures.Remove(f);
	}

	static List<Transform> newsItems(GameHarness h)
	{
		Transform container = Host.find("newsBar/itemContainer").transform;
		// Children are read in sibling order, which the tests treat as the strip's display order.
		return Enumerable.Range(0, container.childCount).Select(container.GetChild).ToList();
	}

	static string html(Transform newsItem)
	{
		// Gives #RRGGBB with no alpha, so results compare against literal strings such as #45BB50.
		return "#" + ColorUtility.ToHtmlStringRGB(newsItem.Find("circleImg").GetComponent<Image>().color);
	}

	static List<T> popups<T>(GameHarness h)
	{
		// The tests then apply Single or Empty to this list.
		return h.game.popupManager.allPopups.OfType<T>().ToList();
	}

	//OVERVIEW

	[Fact]
	public void nextMatchCountdownRefreshesTheScreenAtZero()
	{
		// Fixture 104's match_time becomes "now+5", so the countdown starts at five seconds or
		// less.
		using (GameHarness h = new GameHarness(dataFile: GameHarness.editedData(s => GameHarness.record(s, "fixtures", 104)["match_time"] = "now+5"))) {
			Assert.Equal("Harbor City FC", h.text("fixturePanel/homeNameTxt"));
			Assert.Equal("Northgate Athletic", h.text("fixturePanel/visitorNameTxt"));
			// Some time passes between boot and this read, so any value from 1 to 5 seconds is
			// accepted.
			Assert.Matches(@"^00:00:0[1-5]$", h.text("fixturePanel/remainingTimeTxt"));
			// After five seconds the countdown has reached zero and the panel reads "Now".
			h.act("wait 5");
			Assert.Equal("Now", h.text("fixturePanel/remainingTimeTxt"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void newsStripShowsFourComingMatchesThenResults()
	{
		using (GameHarness h = new GameHarness()) {
			List<string> texts = newsItems(h).Select(i => i.Find("txt").GetComponent<Text>().text).ToList();
			// 7 = four coming matches plus three results in the default data.
			Assert.Equal(7, texts.Count);
			Assert.All(texts.Take(4), t => Assert.Contains("  vs  ", t));
			Assert.StartsWith("Harbor City FC  vs  Northgate Athletic", texts[0]);
			Assert.Equal(new[] { "Harbor City FC  2-0  Riverside United", "Northgate Athletic  1-1  Harbor City FC", "Eastport Town  0-1  Harbor City FC" }, texts.Skip(4));
			// Circle colour per result from my club's side: the 2-0 and 0-1 wins share #45BB50 and
			// the 1-1 draw has #D3BB39.
			Assert.Equal(new[] { "#45BB50", "#D3BB39", "#45BB50" }, newsItems(h).Skip(4).Select(html));
		}
	}

	[Fact]
	public void newsStripFillsUpWithResultsWhenFewerMatchesAreComing()
	{
		// Two coming: 3 + 2 results asked for, the 4 there are shown (the oldest a loss).
		string twoComing = GameHarness.editedData(s => {
			// Only fixtures 104 and 303 stay coming.
			removeComing(s, 104, 303);
			// A 0-3 home defeat in fixture 101 gives the strip a loss to colour.
			GameHarness.record(s, "fixtures", 101)["score_home"] = 0;
			GameHarness.record(s, "fixtures", 101)["score_visitor"] = 3;
		});
		using (GameHarness h = new GameHarness(dataFile: twoComing)) {
			List<Transform> items = newsItems(h);
			// Two coming items plus four results make 6, so index 2 is the first result.
			Assert.Equal(6, items.Count);
			Assert.Equal("Harbor City FC  0-3  Riverside United", items[2].Find("txt").GetComponent<Text>().text);
			// #B44344 is the loss colour, next to the win and draw colours checked in the
			// default-data test.
			Assert.Equal("#B44344", html(items[2]));
		}
		// None coming: no card, no strip, my own club on the empty panel.
		using (GameHarness h = new GameHarness(dataFile: GameHarness.editedData(s => removeComing(s)))) {
			Assert.True(h.shows(Overview + "noFixtureLeftPanel"));
			Assert.False(h.shows(Overview + "fixturePanel"));
			Assert.False(h.shows(Overview + "newsBar"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void newsItemOpensTheResultsHistoryOrTheComingOpponent()
	{
		using (GameHarness h = new GameHarness()) {
			// The first item is a coming match, so its tap opens team 13, the other side of that
			// fixture.
			h.click("newsItem(Clone)");
			Assert.Equal(13, popups<TeamDetailPopupVC>(h).Single().teamId);
			h.click("TeamDetailPopup(Clone)/popupBack/(Visual)/closeBtn");
			// #5 picks the fifth item, the first result after four coming matches, and opens that
			// match's history (301).
			h.click("newsItem(Clone)#5");
			Assert.Equal(301, popups<MatchHistoryPopupVC>(h).Single().matchId);
		}
	}

	[Fact]
	public void bothClubLogosOpenTheOpponentsDetail()
	{
		using (GameHarness h = new GameHarness()) {
			h.click("fixturePanel/homeLogo");
			Assert.Equal(13, popups<TeamDetailPopupVC>(h).Single().teamId);
			h.click("TeamDetailPopup(Clone)/popupBack/(Visual)/closeBtn");
			// The home and visitor logos both open team 13, the opponent, whichever side my club
			// plays on.
			h.click("fixturePanel/visitorLogo");
			Assert.Equal(13, popups<TeamDetailPopupVC>(h).Single().teamId);
		}
	}

	[Fact]
	public void leagueCupChampionsAndFriendlyButtonsOpenWhatTheyName()
	{
		using (GameHarness h = new GameHarness()) {
			h.click(Overview + "leagueBtn");
			Assert.Equal(ViewType.Standing, h.game.viewManager.currentViewType);
			foreach (string cup in new[] { "cup", "champ" }) {
				// The league or cup button changed the view, so each pass returns to the overview
				// through the menu.
				h.click("menuBtn");
				h.click("overviewBtn");
				h.click(Overview + cup + "Btn");
				Assert.Equal(ViewType.Cup, h.game.viewManager.currentViewType);
				// champBtn opens the cup screen with leagType "champions", while cupBtn gives
				// "cup".
				Assert.Equal(cup == "cup" ? "cup" : "champions", ((CupScreenVC)h.game.viewManager.getCurrentView()).leagType);
			}
			h.click("menuBtn");
			h.click("overviewBtn");
			h.click("friendlyBtn");
			Assert.Single(popups<FriendlyMatchPopupVC>(h));
		}
	}

	[Fact]
	public void theU21TeamsOverviewShowsItsPlaceInTheU21League()
	{
		// Standing record 506 gets order 3 so the U21 team's place has a known value.
		using (GameHarness h = new GameHarness(dataFile: GameHarness.editedData(s => GameHarness.record(s, "standings", 506)["order"] = 3))) {
			h.click(Overview + "leagueBtn");
			h.menu("u21TeamBtn");
			h.menu("overviewBtn");
			Assert.Equal("3th place", h.text("leagInfoTxt"));
			// On the U21 overview the league button still leads to the standing view.
			h.click(Overview + "leagueBtn");
			Assert.Equal(ViewType.Standing, h.game.viewManager.currentViewType);
			Assert.Empty(h.errors);
		}
	}

	//FRIENDLY MATCH

	[Fact]
	public void friendlyMatchListsFriendsAndSendsTheChosenClubAndTime()
	{
		using (GameHarness h = new GameHarness()) {
			h.click("friendlyBtn");
			// Opening the popup requests the friends list from the server exactly once.
			Assert.Single(h.received("get_facebook_friends"));
			// noBtn declines the heal prompt for the one unfit starter, so no boost is sent.
			h.click("noBtn");
			Assert.Empty(h.received("use_boost"));
			Assert.Equal(new[] { "Riverside United", "Northgate Athletic" },
				h.screen().Where(l => l.Contains("listItemSample(Clone)/clubNameTxt")).Select(l => l.Split(" = ")[1]));

			// #2 is the second friend's row; club_id 3 below belongs to it.
			h.click("listItemSample(Clone)/scheduleBtn#2");
			Assert.Equal("Northgate Athletic", h.text("detailPage/clubNameTxt"));
			// The time starts at 0 h 15 min, one hour up gives 1 h 15, and one minute step gives 1
			// h 30, which is sent as 90 minutes.
			h.click("hoursUpBtn");
			h.click("minsUpBtn");
			h.click("detailPage/scheduleBtn");
			JsonNode sent = h.received("friendly_match").Single()["data"];
			Assert.Equal(3, (int)sent["club_id"]);
			Assert.Equal(90, (int)sent["minutes"]);
			Assert.Equal("The friendly match is scheduled.", h.text("AlertPopup(Clone)/descTxt"));
			// After a successful schedule the popup goes back to its list page.
			Assert.True(h.shows("listPage"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void friendlyTimeStaysAtLeastFifteenMinutesAndAtMostTheMaximum()
	{
		using (GameHarness h = new GameHarness()) {
			h.click("friendlyBtn");
			h.click("noBtn");
			// The bare scheduleBtn matches the first friend row's button.
			h.click("scheduleBtn");
			// 0 h 15 min is the shortest: neither field goes lower.
			h.click("minsDownBtn");
			h.click("hoursDownBtn");
			Assert.Equal("0 15", h.text("hourstTxt") + " " + h.text("minsTxt"));
			// 1 h 0 min cannot drop to 0 h 0 min.
			h.click("hoursUpBtn");
			h.click("minsDownBtn");
			h.click("hoursDownBtn");
			Assert.Equal("1 0", h.text("hourstTxt") + " " + h.text("minsTxt"));
			// Starting from 1 h 0, hours stop at 5 and minutes stop at 45 in steps of 15, so six
			// rounds end at 5 h 45 rather than 7 h 90.
			for (int i = 0; i < 6; i++) { h.click("hoursUpBtn"); h.click("minsUpBtn"); }
			Assert.Equal("5 45", h.text("hourstTxt") + " " + h.text("minsTxt"));
			// 5 h 45 min is past the server's range: not available.
			h.click("detailPage/scheduleBtn");
			// 5 × 60 + 45 = 345 is still sent, and the popup shows the server's refusal.
			Assert.Equal(345, (int)h.received("friendly_match").Single()["data"]["minutes"]);
			Assert.Equal("No friendly match can be played at that time.", h.text("AlertPopup(Clone)/descTxt"));
		}
	}

	[Fact]
	public void unfitStartersAreHealedForTheBoostPriceEachFromCondition()
	{
		using (GameHarness h = new GameHarness()) {
			h.click("friendlyBtn");
			// The default data has one unfit starter.
			Assert.Equal("1 of your starters are not fit to play. Heal them now?", h.text("AlertPopup(Clone)/descTxt"));
			h.click("yesBtn");
			JsonNode sent = h.received("use_boost").Single()["data"];
			// Player 1103 is the unfit starter, and the boost goes out with type 0.
			Assert.Equal(new[] { 1103 }, sent["player_ids"].AsArray().Select(n => (int)n));
			Assert.Equal(0, (int)sent["type"]);
			// The club's condition falls from 200 to 190, the price of one boost.
			Assert.Equal("190", h.text("condionBtn/Text"));
		}
		// Two unfit starters cost 2 x 10, more than the club's 15 condition: nothing is sent.
		string poor = GameHarness.editedData(s => {
			GameHarness.record(s, "players", 1104)["condition"] = 10;
			GameHarness.record(s, "clubs", 1)["condition"] = 15;
		});
		using (GameHarness h = new GameHarness(dataFile: poor)) {
			h.click("friendlyBtn");
			Assert.StartsWith("2 of your starters", h.text("AlertPopup(Clone)/descTxt"));
			h.click("yesBtn");
			// The cost check fails before any request is sent and opens the not-enough-resources
			// popup instead.
			Assert.Empty(h.received("use_boost"));
			Assert.Single(popups<NotEnoughResourcesPopupVC>(h));
		}
	}

	[Fact]
	public void inviteButtonCallsTheFacebookAppInvite()
	{
		List<string> log = new List<string>();
		// The listener collects log messages only while it is attached.
		Application.LogCallback onLog = (message, stack, type) => log.Add(message);
		using (GameHarness h = new GameHarness()) {
			h.click("friendlyBtn");
			h.click("noBtn");
			// logMessageReceived is a static Unity event, so the handler is attached just around
			// the click and then removed, to keep it from outliving the harness.
			Application.logMessageReceived += onLog;
			h.click("inviteBtn");
			Application.logMessageReceived -= onLog;
			// This log line is the only visible trace of the invite call.
			Assert.Contains(log, m => m.Contains("FacebookConnector appInvite cancelled: True"));
		}
	}

	[Fact]
	public void failedFriendsRequestClosesThePopup()
	{
		using (GameHarness h = new GameHarness()) {
			h.server.stop();
			// Half a second lets the disconnect register before the popup asks for friends.
			h.act("wait 0.5");
			h.click("friendlyBtn");
			// The failed request removes the popup both from popupManager and from the scene.
			Assert.Empty(popups<FriendlyMatchPopupVC>(h));
			Assert.False(h.shows("FriendlyMatchPopup(Clone)"));
		}
	}
}
