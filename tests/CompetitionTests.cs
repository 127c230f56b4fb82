/*
 * Covers fixtures, league and U21 tables, the cup and champions screens, team detail and match
 * history through the harness, plus FixtureScreenVC's static run checks on hand-built fixture
 * lists. rows gathers the texts of all active objects whose path ends with a suffix, so a whole
 * list column is compared at once; sent reads one integer field from the single command of a kind;
 * removeWhere edits the seed state passed to GameHarness.editedData, so one test can boot a season
 * without champions league entries and without cup groups. Coming matches open the opponent's
 * detail and played ones open the match history.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using controller;
using controller.popup;
using model.data.league;
using UnityEngine.UI;
using view.common;
using Xunit;

/// <summary>Fixtures, league table, cup and champions, team detail and match history.</summary>
public class CompetitionTests
{
	/// <summary>The texts of every list row's object whose path ends with path, top row first.</summary>
	static string[] rows(string path)
	{
		// The leading "/" makes the suffix start at a path segment, so a longer object name ending
		// in the same letters does not match.
		return Host.activeObjects().Where(o => o.path.EndsWith("/" + path)).Select(o => o.go.GetComponent<Text>().text).ToArray();
	}

	static int sent(GameHarness h, string cmd, string key)
	{
		// Single throws unless exactly one command of that kind was received, so each call also
		// checks that one request was sent.
		return (int)h.received(cmd).Single()["data"][key];
	}

	static void removeWhere(JsonObject state, string key, Func<JsonNode, bool> match)
	{
		JsonArray list = (JsonArray)state[key];
		// ToList takes the matches first, so the array is not changed while being enumerated.
		foreach (JsonNode n in list.Where(match).ToList()) list.Remove(n);
	}

	[Fact]
	public void fixturesShowMyMatchesWithScoresAndAComingOneOpensTheOpponent()
	{
		using (GameHarness h = GameHarness.onLeague()) {
			h.menu("fixtureBtn");
			// Oldest first: the played 2-1 league win, ... the next match (5th) still to play.
			Assert.Equal(10, rows("fixtureItem(Clone)/homeNameTxt").Length);
			Assert.Equal(new[] { "Harbor City FC", "2", "1", "Riverside United" },
				new[] { "homeNameTxt", "homeScoreTxt", "visitorScoreTxt", "visitorNameTxt" }.Select(t => h.text("fixtureItem(Clone)/" + t)));
			// A coming match has an empty score and "VS"; its detail button asks for the opponent,
			// team 13.
			Assert.Equal(new[] { "", "VS", "Northgate Athletic" },
				new[] { "homeScoreTxt#5", "vsTxt#5", "visitorNameTxt#5" }.Select(t => h.text("fixtureItem(Clone)/" + t)));

			h.click("fixtureItem(Clone)/detailBtn#5");
			Assert.Equal(13, sent(h, "get_team_details", "team_id"));
			Assert.Equal("Northgate Athletic", h.text("otherTeamSum/teamNameTxt"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void leagueTableListsTheStandingsInOrderAndARowOpensThatTeam()
	{
		using (GameHarness h = GameHarness.onLeague()) {
			Assert.Equal(new[] { "Harbor City FC", "Eastport Town", "Riverside United", "Northgate Athletic", "Stonebridge Rovers" },
				rows("standingItem(Clone)/nameTxt"));
			// Harbor City FC's row: 2 played, 1 win, 1 draw, 0 losses, goals 3 to 2, difference 3
			// - 2 = 1, points 3 + 1 = 4.
			Assert.Equal(new[] { "2", "1", "1", "0", "3", "2", "1", "4" },
				new[] { "mpTxt", "wTxt", "dTxt", "lTxt", "gfTxt", "gaTxt", "difTxt", "ptTxt" }.Select(t => h.text("standingItem(Clone)/" + t)));
			// Harbor City FC's four results show four of the hidden result markers; teams without results show none.
			Assert.Equal(4, Host.activeObjects().Count(o => o.path.Contains("standingItem(Clone)/") && System.Text.RegularExpressions.Regex.IsMatch(o.path, "/m[0-4]$")));

			// "#2" is Eastport Town, team 15.
			h.click("standingItem(Clone)/detailBtn#2");
			Assert.Equal(15, sent(h, "get_team_details", "team_id"));
			Assert.Equal("Eastport Town", h.text("otherTeamSum/teamNameTxt"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void leagueTableOfTheU21TeamIsTheU21League()
	{
		using (GameHarness h = GameHarness.onLeague()) {
			// Switching to the U21 team brings a table in a different order, that of the U21
			// league.
			h.menu("u21TeamBtn");
			Assert.Equal(new[] { "Harbor City FC", "Stonebridge Rovers", "Eastport Town", "Northgate Athletic", "Riverside United" },
				rows("standingItem(Clone)/nameTxt"));
		}
	}

	[Fact]
	public void cupShowsTheGroupChosenInTheDropDownAndTheKnockOutRounds()
	{
		using (GameHarness h = new GameHarness()) {
			h.click("OverviewScreen(Clone)/cupBtn");
			h.act("wait 1");
			Assert.Equal("Group A", h.text("dropdownTitleTxt"));
			Assert.Equal(new[] { "Harbor City FC", "Northgate Athletic", "Riverside United" }, rows("standingList/content/standingItem(Clone)/nameTxt"));
			Assert.Equal(3, rows("cupFixtureItem(Clone)/homeNameTxt").Length);
			Assert.Equal(new[] { "Semi-final", "Final" }, rows("colmItem(Clone)/Text"));

			// Choosing the second dropdown row swaps the group table to Group B.
			h.click("dropdownTitleBtn");
			h.click("SelectionPopover(Clone)/list/content/listItemSample(Clone)#2");
			h.act("wait 1");
			Assert.Equal("Group B", h.text("dropdownTitleTxt"));
			Assert.Equal(new[] { "Stonebridge Rovers", "Eastport Town" }, rows("standingList/content/standingItem(Clone)/nameTxt"));

			// a swipe brings the rounds in: two semi-final ties (both legs in one item), then the final whose teams are not known yet
			Assert.False(h.shows("findMeBtn"));
			h.act("swipe CupScreen(Clone)/pageView left");
			Assert.Equal("Rounds", h.text("leftTitlePanel/titleTxt"));
			Assert.Equal(new[] { "Harbor City FC", "Northgate Athletic", "" }, rows("roundItem(Clone)/firstTeamTxt"));
			Assert.Equal(new[] { "Stonebridge Rovers", "Eastport Town", "" }, rows("roundItem(Clone)/secondTeamTxt"));
			h.click("findMeBtn");
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void championsFinalWinnerOpensItsTeam()
	{
		using (GameHarness h = new GameHarness()) {
			h.click("OverviewScreen(Clone)/champBtn");
			h.act("swipe CupScreen(Clone)/pageView left");
			// The first rounds item's first leg ended 3-1.
			Assert.Equal(new[] { "3", "1" }, new[] { rows("roundItem(Clone)/homeFirstScoreTxt")[0], rows("roundItem(Clone)/visitorFirstScoreTxt")[0] });
			Assert.Equal("Riverside United", h.text("winnerPanel/winnerNameTxt"));

			// After the view is rebuilt, the winner's logo opens team 12's detail.
			h.game.viewManager.refreshView(false);
			h.click("winnerPanel/logo");
			Assert.Equal(12, sent(h, "get_team_details", "team_id"));
			Assert.Equal("Riverside United", h.text("otherTeamSum/teamNameTxt"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void aClubOutsideTheChampionsLeagueIsToldSoAndACupWithoutGroupsShowsOnlyItsRounds()
	{
		string data = GameHarness.editedData(state => {
			// Drops league 4, its fixtures, the cup's group fixtures (those with group_no above
			// -1) and all standings of leagues 3 and up.
			removeWhere(state, "leagues", l => (int)l["id"] == 4);
			removeWhere(state, "fixtures", f => (int)f["league"] == 4 || ((int)f["league"] == 3 && (int)f["group_no"] > -1));
			removeWhere(state, "standings", s => (int)s["league"] >= 3);
		});
		using (GameHarness h = new GameHarness(dataFile: data)) {
			h.click("OverviewScreen(Clone)/champBtn");
			Assert.Equal("Your club is not in the Champions League this season.", h.text("AlertPopup(Clone)/descTxt"));
			// This alert has no close button, only OK, and pressing it leaves the Overview in
			// place.
			Assert.False(h.shows("AlertPopup(Clone)/frame/closeBtn"));
			h.click("AlertPopup(Clone)/okBtn");
			Assert.Equal(ViewType.Overview, h.game.viewManager.currentViewType);
			Assert.False(h.shows("AlertPopup(Clone)"));

			h.click("OverviewScreen(Clone)/cupBtn");
			// With no groups, the cup screen has no group page and opens straight on the rounds.
			Assert.False(h.shows("groupPage"));
			Assert.Equal(new[] { "Harbor City FC", "Northgate Athletic", "" }, rows("roundItem(Clone)/firstTeamTxt"));
			// the rounds fill one page: it stays at its start, swiped or not
			Assert.Equal(0f, Host.find("CupScreen(Clone)/pageView/content").transform.localPosition.x);
			h.act("swipe CupScreen(Clone)/pageView left");
			Assert.Equal(0f, Host.find("CupScreen(Clone)/pageView/content").transform.localPosition.x);
			h.click("findMeBtn");
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void cupScreenRunAgainDoesNotRepeatItsGroupFixtures()
	{
		using (GameHarness h = new GameHarness()) {
			h.click("OverviewScreen(Clone)/cupBtn");
			// Rebuilding the screen must not add the group fixtures or round columns a second
			// time: still 3 fixtures and 2 columns.
			h.game.viewManager.refreshView(false);
			h.act("wait 1");
			Assert.Equal(3, rows("cupFixtureItem(Clone)/homeNameTxt").Length);
			Assert.Equal(new[] { "Semi-final", "Final" }, rows("colmItem(Clone)/Text"));
			// each group is offered once
			h.click("dropdownTitleBtn");
			Assert.Equal(2, Host.activeObjects().Count(o => o.path.EndsWith("SelectionPopover(Clone)/list/content/listItemSample(Clone)")));
			h.click("SelectionPopover(Clone)/list/content/listItemSample(Clone)#2");
			// the rounds once, each semi-final tie joined to the final by its line
			h.act("swipe CupScreen(Clone)/pageView left");
			Assert.Equal(new[] { "Harbor City FC", "Northgate Athletic", "" }, rows("roundItem(Clone)/firstTeamTxt"));
			// Two semi-final items, each with a line to the final.
			Assert.Equal(2, Host.activeObjects().Count(o => o.path.EndsWith("roundItem(Clone)/line2")));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void teamDetailComparesTheTeamsSortsTheirPlayersAndListsTheirFixtures()
	{
		using (GameHarness h = new GameHarness()) {
			// The visitor logo of the Overview's fixture panel opens team 13.
			h.click("fixturePanel/visitorLogo");
			Assert.Equal(13, sent(h, "get_team_details", "team_id"));
			Assert.Equal(new[] { "Harbor City FC", "1907", "Northgate Athletic", "1921" },
				new[] { "myTeamSum/teamNameTxt", "foundedTxt", "otherTeamSum/teamNameTxt", "otherFoundedTxt" }.Select(h.text));

			h.click("sortNameBtn");
			string[] names = rows("playerItem(Clone)/nameTxt");
			Assert.Equal(names.OrderBy(n => n).ToArray(), names);
			Assert.True(names.Length > 11);
			h.click("playerItem(Clone)/detailBtn");
			// The detail button of the first row after sorting sends that player's id, whose name
			// must equal the first sorted name.
			Assert.Equal(names[0], h.game.playerProxy.getDataById(sent(h, "get_player_details", "player_id")).name);
			h.click("PlayerDetailPopup(Clone)/popupBack/closeBtn");

			h.act("toggle tabs/fixtureBtn");
			h.act("wait 1");
			// Once its tab is on, the fixture toggle cannot be pressed again.
			Assert.False(Host.find("tabs/fixtureBtn").GetComponent<Toggle>().interactable);
			Assert.Equal(9, rows("fixturePage/fixtureList/content/fixtureItem(Clone)/homeNameTxt").Length);

			h.click("reportBtn");
			// A report from here opens a report popup for team 13.
			Assert.Contains(h.game.popupManager.allPopups, p => p is UserReportPopupVC u && u.teamId == 13);
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void teamDetailOfMyTeamAsksNothingAndAFailedRequestClosesIt()
	{
		using (GameHarness h = GameHarness.onLeague()) {
			// The first standing row is the player's own club, so its detail opens from local data
			// with no get_team_details request.
			h.click("standingItem(Clone)/detailBtn");
			Assert.Empty(h.received("get_team_details"));
			Assert.Equal("Harbor City FC", h.text("otherTeamSum/teamNameTxt"));
			h.click("popupBack/(Visual)/closeBtn");

			// Team 999 is not in the data, so its request fails and the popup removes itself.
			h.game.popupManager.show(new TeamDetailPopupVC { teamId = 999 });
			h.act("wait 0.2");
			Assert.Single(h.received("get_team_details"));
			Assert.DoesNotContain(h.game.popupManager.allPopups, p => p is TeamDetailPopupVC);
		}
	}

	[Fact]
	public void aPlayedFixtureOpensItsMatchHistory()
	{
		using (GameHarness h = GameHarness.onLeague()) {
			h.menu("fixtureBtn");
			h.click("fixtureItem(Clone)/detailBtn");
			// The first played fixture is match 101.
			Assert.Equal(101, sent(h, "get_match_history", "match_id"));
			Assert.Equal(new[] { "Match Details", "Harbor City FC", "Riverside United", "Harbor Arena", "2", "1", "1" },
				new[] { "popupBack/(Visual)/titleTxt", "MatchHistoryPopup(Clone)/homeNameTxt", "MatchHistoryPopup(Clone)/visitorNameTxt", "detailsPage/stadNameTxt",
					"statisticPage/goalHomeTxt", "statisticPage/goalVisitorTxt", "statisticPage/savesHomeTxt" }.Select(h.text));
			// Highlights: each goal on its scorer's side.
			Assert.Equal(2, rows("eventItem(Clone)/homePlayerTxt").Count(t => t.StartsWith("Goal : ")));
			Assert.Equal(1, rows("eventItem(Clone)/visitorPlayerTxt").Count(t => t.StartsWith("Goal : ")));
			// The tabs turn the pages.
			h.click("MatchHistoryPopup(Clone)/menuGroup/statisticsBtn");
			Assert.Equal(2, UnityEngine.Object.FindObjectOfType<view.popup.matchhistory.MatchHistoryPopupVP>().pageView.currPageNumber);
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void matchHistoryOpenedFromTeamDetailLeavesTheTeamDetailOpen()
	{
		using (GameHarness h = GameHarness.onLeague()) {
			h.click("standingItem(Clone)/detailBtn");
			h.act("toggle tabs/fixtureBtn");
			h.act("wait 1");
			// Match history opens on top of the team detail, so both are among the open popups.
			h.click("fixturePage/fixtureList/content/fixtureItem(Clone)/detailBtn");
			Assert.Contains(h.game.popupManager.allPopups, p => p is MatchHistoryPopupVC);
			Assert.Contains(h.game.popupManager.allPopups, p => p is TeamDetailPopupVC);
		}
	}

	static List<Fixture> statuses(params int[] s)
	{
		// Builds fixtures that set only status, which is all the run checks read.
		return s.Select(x => new Fixture { status = x }).ToList();
	}

	[Fact]
	public void fixtureTutorialStepsNeedARunOfFourPlayedOrComingMatches()
	{
		// The cases: (2, 0) has a next match and (2, 1) has not; four 2s after a 0 count as
		// previous matches, an empty list does not, and four 0s after a 2 count as next matches
		// while three 0s before a 2 do not.
		Assert.True(FixtureScreenVC.hasNextMatch(statuses(2, 0)));
		Assert.False(FixtureScreenVC.hasNextMatch(statuses(2, 1)));
		Assert.True(FixtureScreenVC.hasPrevMatches(statuses(0, 2, 2, 2, 2, 0)));
		// Only the first run counts.
		Assert.False(FixtureScreenVC.hasPrevMatches(statuses(2, 2, 2, 0, 2, 2, 2, 2)));
		Assert.False(FixtureScreenVC.hasPrevMatches(statuses()));
		Assert.True(FixtureScreenVC.hasNextMatches(statuses(2, 0, 0, 0, 0)));
		Assert.False(FixtureScreenVC.hasNextMatches(statuses(0, 0, 0, 2)));
	}
}
