using System.Linq;
using System.Text.Json.Nodes;
using controller;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TrainingTests
{
	/// <summary>Boots, leaves the Overview (where the header is hidden) and opens training from the menu.</summary>
	static GameHarness openTraining()
	{
		GameHarness h = new GameHarness();
		// a slow machine may still be logging in
		for (int i = 0; i < 50 && h.game.viewManager.currentViewType != ViewType.Overview; i++) h.act("wait 0.1");
		h.click("OverviewScreen(Clone)/leagueBtn");
		h.click("menuBtn");
		h.click("headerMenu/trainingBtn");
		// the physio and position lists add a row every 0.02 s; the physio rows get their players once the last is added
		for (int i = 0; i < 50 && Host.activeObjects().Count(o => (o.path.EndsWith("/content/positionRow(Clone)/nameTxt") || o.path.EndsWith("/content/physioRow(Clone)/nameTxt"))
			&& o.go.GetComponent<Text>().text != "") < 38; i++) h.act("wait 0.1");
		return h;
	}

	/// <summary>The path of that child of the list row showing that player ("list/content/row(Clone)/child#n").</summary>
	static string row(string list, string player, string child)
	{
		var rows = Host.activeObjects().Where(o => o.path.Contains(list + "/content/") && o.path.EndsWith(")/nameTxt")).ToList();
		int n = rows.FindIndex(o => o.go.GetComponent<Text>().text == player);
		Assert.True(n >= 0, player + " is not listed in " + list);
		return list + "/content/" + rows[n].go.transform.parent.name + "/" + child + "#" + (n + 1);
	}

	/// <summary>The data of the one request of that name the server received.</summary>
	static JsonNode sent(GameHarness h, string cmd)
	{
		return Assert.Single(h.received(cmd))["data"];
	}

	static bool isChecked(string list, string player)
	{
		return Host.find(row(list, player, "checkBtn")).GetComponent<Toggle>().isOn;
	}

	static string[] drills()
	{
		return Host.activeObjects().Where(o => o.path.EndsWith("trainingList/content/drillRow(Clone)/titleTxt"))
			.Select(o => o.go.GetComponent<Text>().text).ToArray();
	}

	/// <summary>The qualities of a page's rows, top row first.</summary>
	static int[] qualities(string page)
	{
		return Host.activeObjects().Where(o => o.path.Contains(page + "/playerList/content/") && o.path.EndsWith(")/overallStarImg/(Visual)/qualityTxt"))
			.Select(o => int.Parse(o.go.GetComponent<Text>().text)).ToArray();
	}

	static string[] popupRows()
	{
		return Host.activeObjects().Where(o => o.path.EndsWith("TrainingPopup(Clone)/playerList/content/playerRow(Clone)/nameTxt"))
			.Select(o => o.go.GetComponent<Text>().text).ToArray();
	}

	/// <summary>Leaves only these players checked on the ability page and opens the drill.</summary>
	static void openDrill(GameHarness h, string drill, params string[] players)
	{
		h.click("trainingPage/selectAllBtn");
		foreach (string p in players) h.click(row("trainingPage/playerList", p, "checkClickAreaBtn"));
		// the drill list adds a row every 0.05 s
		h.act("wait 0.3");
		int n = System.Array.IndexOf(drills(), drill);
		Assert.True(n >= 0, drill + " is not offered");
		h.click("trainingList/content/drillRow(Clone)#" + (n + 1));
		Assert.True(h.shows("TrainingPopup(Clone)"));
	}

	[Fact]
	public void tabsSwitchThePages()
	{
		using (GameHarness h = openTraining()) {
			var screen = (TrainingScreenVC)h.game.viewManager.getCurrentView();
			Assert.Equal(0, screen.view.pageView.currPageNumber);
			h.click("tabs/physioBtn");
			Assert.Equal(2, screen.view.pageView.currPageNumber);
			Assert.False(screen.view.trainingBtn.isOn);
			Assert.False(screen.view.physioBtn.interactable);
			h.click("tabs/positionBtn");
			Assert.Equal(3, screen.view.pageView.currPageNumber);
			Assert.True(screen.view.physioBtn.interactable);
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void playerFromTheDetailPopupArrivesPreselected()
	{
		using (GameHarness h = openTraining()) {
			h.click(row("trainingPage/playerList", "Goran Petrov", "detailBtn"));
			h.click("PlayerDetailPopup(Clone)/gotoTrainingBtn");
			Assert.Equal(ViewType.Training, h.game.viewManager.currentViewType);
			Assert.True(isChecked("trainingPage/playerList", "Goran Petrov"));
			Assert.False(isChecked("trainingPage/playerList", "Alan Duran"));
			h.act("wait 0.3");
			// the drills are those of his positions (MC, AMC)
			Assert.Equal(new[] { "Sprint Intervals", "Finishing", "Passing Squares" }, drills());
		}
	}

	[Fact]
	public void fitPlayersTrainAtTheChosenLevel()
	{
		using (GameHarness h = openTraining()) {
			openDrill(h, "Finishing", "Jonas Garcia", "Karim Novak");
			h.act("slide levelSlider 4");
			Assert.Equal("% 12", h.text("TrainingPopup(Clone)/conditionTxt"));
			h.click("TrainingPopup(Clone)/startBtn");
			var req = sent(h, "apply_training");
			Assert.Equal("[1110,1111]", req["player_ids"].ToJsonString());
			Assert.Equal(2, (int)req["training_id"]);
			Assert.Equal(4, (int)req["level"]);
			Assert.Equal("In progress", h.text("inProgressBar/inProgressTxt"));
			Assert.Equal(78, h.game.playerProxy.getDataById(1110).condition);
			h.act("wait 5.1");
			Assert.Equal("Train again", h.text("TrainingPopup(Clone)/startBtn/Text"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void popupSortsItsRows()
	{
		using (GameHarness h = openTraining()) {
			openDrill(h, "Sprint Intervals", "Alan Duran", "Bruno Kaya", "Carlos Rossi");
			h.click("TrainingPopup(Clone)/sortNoBtn");
			h.click("TrainingPopup(Clone)/sortNoBtn");
			Assert.Equal(new[] { "Carlos Rossi", "Bruno Kaya", "Alan Duran" }, popupRows());
			h.click("TrainingPopup(Clone)/sortNameBtn");
			Assert.Equal(new[] { "Alan Duran", "Bruno Kaya", "Carlos Rossi" }, popupRows());
			// every rebuilt row shows its nine attributes
			Assert.Equal(27, Host.activeObjects().Count(o => o.path.EndsWith("sampleItem(Clone)/percentTxt") && o.go.GetComponent<Text>().text.StartsWith("% ")));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void rowsSortAgainOnceTheirListIsRebuiltAndTheDrillsFollowASort()
	{
		using (GameHarness h = openTraining()) {
			// a filter, or a boost's reply, lists the rows again in squad order: the same column sorts them
			foreach (string page in new[] { "trainingPage", "positionPage", "physioPage" }) {
				h.click(page + "/sortOverallBtn");
				if (page == "physioPage") {
					h.click(row("physioPage/playerList", "Alan Duran", "condBtn"));
					h.click("TrainingFixPopover(Clone)/fixAllBtn");
				} else {
					h.act("toggle " + page + "/gkBtn");
				}
				h.click(page + "/sortOverallBtn");
				h.act("wait 0.5");
				int[] shown = qualities(page);
				Assert.Equal(shown.OrderBy(q => q), shown);
				Assert.Equal(page == "physioPage" ? 19 : 17, shown.Length);
			}
			// with nobody checked no drill is offered; a sort rebuilds the rows checked, and the drills with them
			h.click("trainingPage/selectAllBtn");
			h.act("wait 0.3");
			Assert.Empty(drills());
			h.click("trainingPage/sortNameBtn");
			h.act("wait 0.3");
			Assert.Equal(new[] { "Sprint Intervals", "Passing Squares" }, drills());
		}
	}

	[Fact]
	public void noPlayerSelectedAsksForOne()
	{
		using (GameHarness h = openTraining()) {
			// a drill row still on screen when the last check box is cleared
			Button drill = Host.find("trainingList/content/drillRow(Clone)").GetComponent<Button>();
			Host.run(new[] { "click", "trainingPage/selectAllBtn" });
			drill.onClick.Invoke();
			Host.settle();
			Assert.Empty(drills());
			Assert.Equal("Select at least one player.", h.text("AlertPopup(Clone)/descTxt"));
			Assert.False(h.shows("TrainingPopup(Clone)"));
		}
	}

	[Fact]
	public void unfitPlayersAreHealedOrLeftOut()
	{
		// Carlos Rossi has 25 condition, below the minimum of 30 at any level.
		using (GameHarness h = openTraining()) {
			openDrill(h, "Sprint Intervals", "Carlos Rossi", "Dario Zoric");
			h.click("TrainingPopup(Clone)/startBtn");
			Assert.Equal("1 of your starters are not fit to play. Heal them now?", h.text("AlertPopup(Clone)/descTxt"));
			h.click("AlertPopup(Clone)/noBtn");
			Assert.Equal("[1104]", sent(h, "apply_training")["player_ids"].ToJsonString());
			Assert.Empty(h.received("use_boost"));
		}
		using (GameHarness h = openTraining()) {
			openDrill(h, "Sprint Intervals", "Carlos Rossi", "Dario Zoric");
			h.click("TrainingPopup(Clone)/startBtn");
			h.click("AlertPopup(Clone)/yesBtn");
			var boost = sent(h, "use_boost");
			Assert.Equal("[1103]", boost["player_ids"].ToJsonString());
			Assert.Equal(0, (int)boost["type"]);
			Assert.Empty(h.received("apply_training"));
			Assert.Equal(190, h.game.clubProxy.myClub.condition);
			Assert.Equal("Condition boost used. Your players are ready to train.", h.text("AlertPopup(Clone)/descTxt"));
			h.click("AlertPopup(Clone)/okBtn");
			h.click("TrainingPopup(Clone)/startBtn");
			Assert.Equal("[1103,1104]", sent(h, "apply_training")["player_ids"].ToJsonString());
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void drillButtonOpensTheFlickShotWithItsType()
	{
		using (GameHarness h = openTraining()) {
			Assert.Equal("5%", h.text("flickPage/penaltyPanel/condTxt"));
			h.click("flickPage/penaltyPanel/startBtn");
			Assert.Equal(ViewType.FlickShot, h.game.viewManager.currentViewType);
			Assert.Equal(model.data.training.SpecialTrainingType.Penalty, ((FlickShotSceneVC)h.game.viewManager.getCurrentView()).gameType);
		}
	}

	[Fact]
	public void physioHealsOnePlayerOrTheSquad()
	{
		// Dario Zoric has 60 health.
		using (GameHarness h = openTraining()) {
			h.click(row("physioPage/playerList", "Dario Zoric", "healthBtn"));
			h.click("TrainingFixPopover(Clone)/fixBtn");
			var boost = sent(h, "use_boost");
			Assert.Equal("[1104]", boost["player_ids"].ToJsonString());
			Assert.Equal(1, (int)boost["type"]);
			Assert.Equal(100, Host.find(row("physioPage/playerList", "Dario Zoric", "healthBtn/healthSlider/(Visual)/slider")).GetComponent<Slider>().value);

			h.click(row("physioPage/playerList", "Alan Duran", "condBtn"));
			h.click("TrainingFixPopover(Clone)/fixAllBtn");
			Assert.Equal(19, h.received("use_boost")[1]["data"]["player_ids"].AsArray().Count);
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void positionTrainingStartsAndShowsItsProgress()
	{
		using (GameHarness h = openTraining()) {
			h.click(row("positionPage/playerList", "Goran Petrov", "checkClickAreaBtn"));
			h.click("pitchPanel/DMC");
			h.click("TrainingPositionPopup(Clone)/startBtn");
			var req = sent(h, "apply_training");
			Assert.Equal("[1107]", req["player_ids"].ToJsonString());
			Assert.Equal(33, (int)req["training_id"]);
			Assert.False(h.shows("TrainingPositionPopup(Clone)/startBtn"));
			Assert.True(h.shows("pitchPanel/DMC/loaderBar"));
			// the 7 days left, less the seconds since the start
			Assert.Matches("^[67]\n Days$", h.text("pitchPanel/DMC/titleTxt"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void positionItemsRefuseAFullOrCompletedPosition()
	{
		using (GameHarness h = openTraining()) {
			// three positions and none running
			h.click(row("positionPage/playerList", "Rafael Acar", "checkClickAreaBtn"));
			h.click("pitchPanel/MC");
			Assert.Equal("This player already knows three positions.", h.text("AlertPopup(Clone)/descTxt"));
			h.click("AlertPopup(Clone)/okBtn");
			// a position he has is completed: nothing opens
			h.click("pitchPanel/AMC");
			Assert.False(h.shows("AlertPopup(Clone)"));
			Assert.False(h.shows("TrainingPositionPopup(Clone)"));
			// three positions with one running: its item opens the running order
			h.click(row("positionPage/playerList", "Felix Ilic", "checkClickAreaBtn"));
			h.click("pitchPanel/DMC");
			Assert.False(h.shows("TrainingPositionPopup(Clone)/startBtn"));
			Assert.True(h.shows("TrainingPositionPopup(Clone)/competentCheckTick"));
		}
	}
}
