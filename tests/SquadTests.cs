/*
 * Tests for the squad screen: dragging players between bench, pitch and set-piece taker slots,
 * tactic controls, sorting the player list, saving and cancelling, the goalkeeper rule, the
 * live-match substitution limit, team switching and heal popovers. openSquad boots and navigates
 * to the squad view. pitch reads a player name on the pitch, saved pulls the data of the single
 * save_formation message, and ids joins an id array with commas. In paths, "#n" picks the n-th
 * match counting from 1.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SquadTests
{
	// Pitch slots are laid out by x (-2..2) then y (0..5): #1 DL (Kaya), #3 ML (Ilic), #5 DC (Rossi), #10 GK (Duran),
	// #11 an empty DC.
	const string Pitch = "pitchSlotContainer/pitchSlot(Clone)";
	const string Bench = "formationPage/playerList/content/playerSlot(Clone)";
	const string Row = "playerListPage/playerList/content/playerListItem(Clone)";

	/// <summary>Boots, leaves the Overview (header hidden there) by its league button and opens the squad from the menu.</summary>
	static GameHarness openSquad()
	{
		GameHarness h = new GameHarness();
		h.click("OverviewScreen(Clone)/leagueBtn");
		h.click("menuBtn");
		h.click("headerMenu/squadBtn");
		// A short wait lets the view switch finish before the view type is checked.
		h.act("wait 0.2");
		Assert.Equal(ViewType.Squad, h.game.viewManager.currentViewType);
		return h;
	}

	/// <summary>
	/// n counts name texts, which only occupied slots have, so it can differ from the slot number:
	/// the keeper sits in slot #10 but reads as pitch(h, 6).
	/// </summary>
	static string pitch(GameHarness h, int n) { return h.text(Pitch + "/playerState/nameTxt#" + n); }

	/// <summary>
	/// Single fails the test if the save was sent zero times or more than once.
	/// </summary>
	static JsonNode saved(GameHarness h) { return h.received("save_formation").Single()["data"]; }

	/// <summary>
	/// Gives a string such as "1110,1111" for a compact comparison.
	/// </summary>
	static string ids(JsonNode arr) { return string.Join(",", arr.AsArray().Select(n => (int)n)); }

	[Fact]
	public void draggingABenchPlayerOntoThePitchChangesTheLineupAndOffersSave()
	{
		using (GameHarness h = openSquad()) {
			Assert.Equal("B. Kaya", pitch(h, 1));
			Assert.Equal("A. Duran", h.text("pitchSlot(Clone)/playerState/nameTxt#6"));
			Assert.Equal("L. Urban", h.text(Bench + "/nameTxt"));
			// Save stays hidden until the lineup changes.
			Assert.False(h.shows("leftSavePanel/saveBtn"));

			// Bench player #2 and the starter in slot #1 swap, so the displaced starter becomes
			// bench entry #2.
			h.act("drag " + Bench + "#2 " + Pitch + "#1");
			Assert.Equal("M. Celik", pitch(h, 1));
			Assert.Equal("B. Kaya", h.text(Bench + "/nameTxt#2"));
			Assert.True(h.shows("leftSavePanel/saveBtn"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void aDraggedPlayerBecomesTheChosenSetPieceTaker()
	{
		using (GameHarness h = openSquad()) {
			h.click("takersBtn");
			// Dropdown value 2 shows the takers list that is saved as takers_corner.
			h.act("slide takerDropDown 2");
			h.act("drag " + Pitch + "#5 takersSlot(Clone)#3");
			Assert.Equal("C. Rossi", h.text("takersSlot(Clone)/playerState/nameTxt#3"));
			// holding an empty taker slot picks nobody up, so a pitch swap after it still takes
			h.act("drag takersSlot(Clone)#5 " + Pitch + "#1");
			h.act("drag " + Pitch + "#1 " + Pitch + "#5");
			Assert.Equal("C. Rossi", pitch(h, 1));
			h.click("saveBtn");
			// The dragged player, id 1103, is now the third corner taker.
			Assert.Equal("1106,1109,1103", ids(saved(h)["takers_corner"]));
			// Penalty takers are unchanged by the drags.
			Assert.Equal("1110,1111", ids(saved(h)["takers_penalty"]));
		}
	}

	[Fact]
	public void tacticSlidersAndSwitchesSetTheStrategy()
	{
		using (GameHarness h = openSquad()) {
			// Mentality 3 reads "Attacking" and is sent as strategy.attack = 3.
			h.act("slide mentalitySlider 3");
			// A click toggles offside on, which is sent as 1.
			h.click("offsideSlider");
			Assert.Equal("Attacking", h.text("tacticPage/mentalityValueTxt"));
			Assert.Equal("On", h.text("tacticPage/offsideValueTxt"));
			h.click("saveBtn");
			Assert.Equal(3, (int)saved(h)["strategy"]["attack"]);
			Assert.Equal(1, (int)saved(h)["strategy"]["offside"]);
			// The untouched counter setting is sent as 0.
			Assert.Equal(0, (int)saved(h)["strategy"]["counter"]);
		}
	}

	[Fact]
	public void aColumnSortsThePlayerListAndASecondTapReversesIt()
	{
		using (GameHarness h = openSquad()) {
			h.click("sortMoraleBtn");
			Assert.Equal("Goran Petrov", h.text(Row + "/nameTxt"));
			h.click("sortMoraleBtn");
			Assert.Equal("Tomas Jensen", h.text(Row + "/nameTxt"));
			// The list has 19 rows, so the reversed order puts the first tap's top row last.
			Assert.Equal("Goran Petrov", h.text(Row + "/nameTxt#19"));
			// a boost's reply lists the squad again in its own order: the same column sorts it
			h.click(Row + "/condBtn");
			h.click("TrainingFixPopover(Clone)/fixAllBtn");
			// The column sorts the relisted squad too, putting the same player on top as the first
			// tap did.
			h.click("sortMoraleBtn");
			Assert.Equal("Goran Petrov", h.text(Row + "/nameTxt"));
		}
	}

	[Fact]
	public void saveSendsTheOccupiedSlotsAndTheReplyHidesSaveShowingWhatWasSaved()
	{
		using (GameHarness h = openSquad()) {
			h.act("drag " + Bench + "#2 " + Pitch + "#1");
			h.click("saveBtn");
			JsonNode data = saved(h);
			// Eleven entries, one for each occupied slot; the empty DC slot #11 is left out.
			Assert.Equal(11, data["formation"].AsArray().Count);
			// Slot #1 sits at x -2, y 1 and now holds bench player 1113.
			Assert.Contains(data["formation"].AsArray(), f => (int)f["x"] == -2 && (int)f["y"] == 1 && (int)f["player_id"] == 1113);
			// is_live is false outside a live match and true in the substitution test.
			Assert.False((bool)data["is_live"]);
			Assert.False(h.shows("leftSavePanel/saveBtn"));
			Assert.Equal("M. Celik", pitch(h, 1));
			// Eight bench names remain after the save, including the starter who was swapped out.
			Assert.Equal(8, h.screen().Count(l => l.Contains(Bench + "/nameTxt")));
			// The save reply also updates the formation stored in teamProxy.
			Assert.Contains(h.game.teamProxy.myCurrentTeam.formation, f => f.x == -2 && f.y == 1 && f.player_id == 1113);
		}
	}

	[Fact]
	public void cancelReloadsTheStoredLineupAndSendsNothing()
	{
		using (GameHarness h = openSquad()) {
			h.act("drag " + Pitch + "#1 " + Pitch + "#5");
			Assert.Equal("C. Rossi", pitch(h, 1));
			// Cancel restores the stored lineup without sending anything.
			h.click("cancelBtn");
			Assert.Equal("B. Kaya", pitch(h, 1));
			Assert.False(h.shows("leftSavePanel/saveBtn"));
			Assert.Empty(h.received("save_formation"));
		}
	}

	[Fact]
	public void aLineupWithoutGoalkeeperIsNotSaved()
	{
		using (GameHarness h = openSquad()) {
			// the keeper moves from his slot to the empty DC slot beside it
			h.act("drag " + Pitch + "#10 " + Pitch + "#11");
			// The keeper's old slot now shows the empty GK role.
			Assert.Contains(h.screen(), l => l.EndsWith("emptyState/emptyRoleTxt = GK"));
			h.click("saveBtn");
			Assert.Equal("ALERT_NEED_GOAL_KEEPER".Translate(), h.text("AlertPopup(Clone)/descTxt"));
			Assert.Empty(h.received("save_formation"));
			// Save stays offered, so the lineup can be corrected.
			Assert.True(h.shows("leftSavePanel/saveBtn"));
		}
	}

	[Fact]
	public void aLiveMatchAllowsThreeSubstitutionsAndRefusesTheFourth()
	{
		using (GameHarness h = new GameHarness()) {
			h.click("OverviewScreen(Clone)/leagueBtn");
			h.click("menuBtn");
			h.click("headerMenu/matchBtn");
			h.act("wait 0.2");
			// the match stays live, with no event (nor the script's own substitution) during the test
			h.server.eventIntervalMs = 60000;
			h.click("startMatchBtn");
			h.click("changeTacticBtn");
			Assert.Equal(ViewType.Squad, h.game.viewManager.currentViewType);
			for (int i = 1; i <= 3; i++)
				h.act("drag " + Bench + "#" + i + " " + Pitch + "#" + (2 * i - 1));
			Assert.False(h.shows("AlertPopup(Clone)"));
			string fourth = h.text(Bench + "/nameTxt#4");
			// A fourth substitution onto slot 10, the keeper, is refused: the bench entry and the
			// keeper both stay in place.
			h.act("drag " + Bench + "#4 " + Pitch + "#10");
			Assert.Equal("ALERT_NO_SUBSTUTION".Translate(), h.text("AlertPopup(Clone)/descTxt"));
			Assert.Equal(fourth, h.text(Bench + "/nameTxt#4"));
			Assert.Equal("A. Duran", pitch(h, 6));
			h.click("AlertPopup(Clone)/okBtn");
			// the first substitute swapped back for the starter he replaced frees a place for the fourth
			h.act("drag " + Pitch + "#1 " + Bench + "#1");
			Assert.Equal("B. Kaya", pitch(h, 1));
			h.act("drag " + Bench + "#4 " + Pitch + "#10");
			Assert.False(h.shows("AlertPopup(Clone)"));
			// cancel reloads the line-up with nothing queued: three substitutions again
			h.click("cancelBtn");
			for (int i = 1; i <= 3; i++)
				h.act("drag " + Bench + "#" + i + " " + Pitch + "#" + (2 * i - 1));
			Assert.False(h.shows("AlertPopup(Clone)"));
			h.click("saveBtn");
			// A save during a live match sends is_live as true.
			Assert.True((bool)saved(h)["is_live"]);
			// Three players end up in home_unavailable, one for each substitution.
			Assert.Equal(3, h.game.matchProxy.match.home_unavailable.Count);
		}
	}

	[Fact]
	public void switchingTeamOnTheSquadShowsThatTeamsLineup()
	{
		using (GameHarness h = openSquad()) {
			h.menu("u21TeamBtn");
			// The U21 team's own lineup fills the pitch.
			Assert.Equal("V. Yilmaz", pitch(h, 1));
			h.menu("standardTeamBtn");
			Assert.Equal("B. Kaya", pitch(h, 1));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void aRowsHealthOpensTheHealPopoverThatBoostsThePlayer()
	{
		using (GameHarness h = openSquad()) {
			// row 4 is D. Zoric, health 60
			h.click(Row + "/healthBtn#4");
			Assert.Equal("Health", h.text("TrainingFixPopover(Clone)/descTxt"));
			// One health fix costs 10.
			Assert.Equal("10", h.text("fixBtn/fixTxt"));
			h.click("TrainingFixPopover(Clone)/fixBtn");
			JsonNode data = h.received("use_boost").Single()["data"];
			Assert.Equal("1104", ids(data["player_ids"]));
			// The boost type sent is PlayerBoostType.Health.
			Assert.Equal((int)model.data.team.PlayerBoostType.Health, (int)data["type"]);
			Assert.False(h.shows("TrainingFixPopover(Clone)"));
			// After the boost reply the row's health slider reads 100.
			Assert.Equal(100, Host.find(Row + "/healthBtn/healthSlider/(Visual)/slider#4").GetComponent<Slider>().value);
			// Header health falls from 200 to 190, the price of one fix.
			Assert.Equal("190", h.text("rightStatPanel/healthBtn/Text"));
		}
	}

	[Fact]
	public void theHealPopoverHidesTheFixAtHundredAndHealsAllNeedyTeammates()
	{
		using (GameHarness h = openSquad()) {
			// A. Duran is at health 100; only D. Zoric needs healing
			h.click(Row + "/healthBtn#1");
			// The single-player fix is hidden for a player at 100, but fix-all is still offered.
			Assert.False(h.shows("TrainingFixPopover(Clone)/fixBtn"));
			Assert.Equal("10", h.text("fixAllBtn/fixAllTxt"));
			h.click("fixAllBtn");
			// Fix-all sends only the player below 100.
			Assert.Equal("1104", ids(h.received("use_boost").Single()["data"]["player_ids"]));
			// nobody is left below 100: neither button shows, so the popover closes at once
			h.click(Row + "/healthBtn#1");
			Assert.False(h.shows("TrainingFixPopover(Clone)"));
		}
	}

	[Fact]
	public void aRowOrASlotOpensThePlayerDetail()
	{
		using (GameHarness h = openSquad()) {
			h.click(Row + "/checkClickAreaBtn#3");
			// Row 3 of the player list is player 1103.
			Assert.Equal(1103, (h.game.popupManager.getLastPopup() as controller.popup.PlayerDetailPopupVC).playerId);
			// Popups are cleared so that getLastPopup returns the one the slot opens.
			h.game.popupManager.removeAllPopups();
			h.click(Pitch + "#1");
			// Pitch slot #1 is player 1102, so the list and the pitch order players differently.
			Assert.Equal(1102, (h.game.popupManager.getLastPopup() as controller.popup.PlayerDetailPopupVC).playerId);
		}
	}
}
