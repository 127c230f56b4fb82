using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using controller;
using model.data.ground;
using UnityEngine;
using UnityEngine.SceneManagement;
using view.field;
using view.ground;
using Xunit;

/// <summary>
/// The facilities (Ground) and flick-shot (Field) screens live in engine scenes, which are not written: the stand-in's
/// LoadScene gives an empty scene. Each test loads that scene first and places in it what the authored scene holds
/// (the view presenter and the parts its code reads), written as a prefab so the engine fills the unset fields as an
/// authored object's are; the game then opens the screen from its own button, finds the scene already active and joins
/// its presenter (FindObjectOfType). 3D taps are physics raycasts the host cannot make: a test calls what the tap calls.
/// </summary>
public class FacilitiesTests
{
	const string T = "{\"components\":{\"UnityEngine.UI.Text\":{}}}";

	const string GroundScene = "{\"components\":{\"view.TimerControl\":{},\"view.ground.GroundSceneVP\":{\"mainCam\":\"@mainCam\",\"boards\":[]," +
		"\"stadCollider\":\"@stadium\",\"hospitalCollider\":\"@hospital\",\"trainingCollider\":\"@training\",\"carparkCollider\":\"@carpark\"," +
		"\"hotelCollider\":\"@hotel\",\"storeCollider\":\"@store\",\"cafeCollider\":\"@cafe\"}},\"children\":{" +
		"\"mainCam\":{\"components\":{\"UnityEngine.Camera\":{},\"OrbitCam\":{}}}," +
		"\"stadium\":{},\"hospital\":{},\"training\":{},\"carpark\":{},\"hotel\":{},\"store\":{},\"cafe\":{}," +
		"\"upgradePanel\":{\"components\":{\"view.ground.UpgradePanelVP\":{}},\"children\":{" +
		"\"upgradeBtn\":{\"components\":{\"UnityEngine.UI.Button\":{}},\"children\":{\"priceTxt\":" + T + "}}," +
		"\"quickCompleteBtn\":{\"components\":{\"UnityEngine.UI.Button\":{}},\"children\":{\"priceTxt\":" + T + "}}," +
		"\"timerSlider\":{\"components\":{\"UnityEngine.UI.Slider\":{}},\"children\":{\"Text\":" + T + "}}}}," +
		"\"subMenu\":{\"components\":{\"view.ground.SubMenu\":{\"mainCam\":\"@mainCam\"}},\"children\":{" +
		"\"sampleItem\":{\"components\":{\"UnityEngine.BoxCollider\":{}},\"children\":{\"titleTxt\":" + T + "}}}}}}";

	const string Area = "{\"components\":{\"UnityEngine.MeshRenderer\":{}}}";
	const string Img = "{\"components\":{\"UnityEngine.UI.Image\":{}}}";
	const string Zone = "{\"components\":{\"view.field.ScoreCollider\":{}}}";

	// The presenter runs as the scene holds it; the swipe and the ball's flight need physics, so a test calls what the ball's time-up calls.
	const string FieldScene = "{\"components\":{\"view.field.FlickShotSceneVP\":{\"ball\":\"@ball\",\"goalkeeper\":\"@goalkeeper\"," +
		"\"goalPostTrans\":\"@goalPost\",\"sceneCam\":\"@sceneCam\",\"hud\":\"@hud\"}},\"children\":{" +
		"\"CenterCloseArea\":" + Area + ",\"LeftCloseArea\":" + Area + ",\"RightCloseArea\":" + Area + ",\"CenterMidArea\":" + Area + "," +
		"\"LeftFarArea\":" + Area + ",\"RightFarArea\":" + Area + ",\"CenterFarArea\":" + Area + ",\"PassArea\":" + Area + ",\"CornerArea\":" + Area + "," +
		"\"ball\":{\"components\":{\"UnityEngine.Rigidbody\":{},\"UnityEngine.TrailRenderer\":{},\"view.field.Ball\":{}}}," +
		"\"goalPost\":{\"components\":{\"view.field.GoalPostTarget\":{\"scoreCollList\":[\"@goalPost/z1\",\"@goalPost/z2\",\"@goalPost/z3\",\"@goalPost/z4\"]}}," +
		"\"children\":{\"z1\":" + Zone + ",\"z2\":" + Zone + ",\"z3\":" + Zone + ",\"z4\":" + Zone + "}}," +
		"\"goalkeeper\":{\"components\":{\"UnityEngine.Animator\":{},\"view.field.GoalKeeper\":{\"targetBall\":\"@ball\",\"goalPost\":\"@goalPost\"}}}," +
		"\"sceneCam\":{\"components\":{\"UnityEngine.Camera\":{},\"FollowCam\":{\"enabled\":false}}}," +
		"\"hud\":{\"components\":{\"view.field.FlickShotHUD\":{}},\"children\":{" +
		"\"attitudeSlider\":{\"components\":{\"view.field.FlickAttitudeSlider\":{},\"UnityEngine.EventSystems.EventTrigger\":{}}}," +
		"\"logo\":{\"components\":{\"PrefabInstance\":{\"visualPrefab\":\"@_templates/logo\"},\"view.common.ClubLogo\":{}}}}}," +
		"\"_templates\":{\"active\":false,\"children\":{\"logo\":{\"children\":{\"backImg\":" + Img + ",\"symbolImg\":" + Img + "," +
		"\"overlayShapeImg\":" + Img + ",\"maskShapeImg\":{\"components\":{\"UnityEngine.UI.Image\":{}},\"children\":{\"patternImg\":" + Img + "}}}}}}}}";

	/// <summary>Loads the scene and places in it the content that its authored scene holds.</summary>
	static void loadScene(GameHarness h, string scene, string content)
	{
		SceneManager.LoadScene(scene);
		string dir = Path.Combine(EngineHost.persistentDataPath, "scenes");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, scene + ".prefab"), content);
		string game = EngineHost.resourcesPath;
		EngineHost.resourcesPath = dir;
		GameObject authored = Resources.Load<GameObject>(scene);
		EngineHost.resourcesPath = game;
		UnityEngine.Object.Instantiate(authored);
		h.act("wait 0");
	}

	/// <summary>Boots, leaves the Overview (where the header is hidden) and opens the facilities from the menu.</summary>
	static GameHarness openGround(string dataFile = null)
	{
		GameHarness h = new GameHarness(dataFile: dataFile);
		for (int i = 0; i < 50 && h.game.viewManager.currentViewType != ViewType.Overview; i++) h.act("wait 0.1");
		h.click("OverviewScreen(Clone)/leagueBtn");
		loadScene(h, "Ground", GroundScene);
		h.click("menuBtn");
		h.click("headerMenu/groundBtn");
		Assert.Equal(ViewType.Ground, h.game.viewManager.currentViewType);
		return h;
	}

	static GroundSceneVP ground(GameHarness h) { return ((GroundSceneVC)h.game.viewManager.getCurrentView()).view; }

	[Fact]
	public void upgradeStartsAConstructionThatQuickCompleteFinishes()
	{
		using (GameHarness h = openGround()) {
			// tapping the cafe opens its sub-menu, which has only the cafe: its upgrade panel opens
			ground(h).subMenu.show("cafe");
			Assert.Equal("160,000", h.text("upgradeBtn/priceTxt"));
			h.click("upgradePanel/upgradeBtn");
			Assert.Equal("cafe", (string)Assert.Single(h.received("upgrade_building"))["data"]["type"]);
			Assert.Equal(340000, h.game.clubProxy.myClub.money);
			// the reply's building (cafe level 2) is under construction, with its quick price
			Assert.Equal(102, ground(h).buildingInConstruction.id);
			Assert.True(h.shows("ConstructionBuilding(Clone)"));
			Assert.False(h.shows("upgradePanel/upgradeBtn"));
			Assert.Equal("20", h.text("quickCompleteBtn/priceTxt"));

			h.click("upgradePanel/quickCompleteBtn");
			int order = (int)Assert.Single(h.received("quick_complete"))["data"]["order_id"];
			Assert.Equal(h.game.clubProxy.myClub.ground[102].id, order);
			h.game.serverConnector.quickCompleteReq(order);
			h.act("wait 0.2");
			Assert.Equal(130, h.game.clubProxy.myClub.token);
			Assert.Null(ground(h).buildingInConstruction);
			Assert.False(h.shows("ConstructionBuilding(Clone)"));
			Assert.Equal("Level\n2", ground(h).upgradePanel.levelTxt.text);
			Assert.False(h.shows("upgradePanel/quickCompleteBtn"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void upgradeNeedsTheNextLevelsMoneyAndNoOtherConstruction()
	{
		using (GameHarness h = openGround()) {
			h.game.clubProxy.myClub.money = 159999;
			ground(h).subMenu.show("hotel");
			h.click("upgradePanel/upgradeBtn");
			Assert.True(h.shows("NotEnoughResourcesPopup(Clone)"));
			Assert.Empty(h.received("upgrade_building"));
			h.click("NotEnoughResourcesPopup(Clone)/frame/closeBtn");

			h.game.clubProxy.myClub.money = 160000;
			h.click("upgradePanel/upgradeBtn");
			Assert.Single(h.received("upgrade_building"));
			ground(h).subMenu.show("store");
			h.click("upgradePanel/upgradeBtn");
			Assert.Contains("Hotel is under construction", h.text("AlertPopup(Clone)/descTxt"));
			Assert.Single(h.received("upgrade_building"));
		}
	}

	[Fact]
	public void aConstructionIsDoneOnceItsTimeHasPassed()
	{
		// cafe level 1 needs 7200 s
		string data = GameHarness.editedData(state => {
			JsonObject orders = (JsonObject)state["clubs"][0]["ground"];
			orders["101"]["start_time"] = "now-7100";
			orders["161"]["start_time"] = "now-7300";
		});
		using (GameHarness h = openGround(data)) {
			Assert.Equal("cafe", ground(h).buildingInConstruction.type);
			Assert.Single(Host.activeObjects(), o => o.path == "ConstructionBuilding(Clone)");
			ground(h).subMenu.show("cafe");
			Assert.Equal("10", h.text("quickCompleteBtn/priceTxt"));
			// the rest of its time passes: the marker goes and the panel offers level 2
			// a frame's time is capped at 1/3 s
			for (int i = 0; i < 300; i++) EngineHost.Step(1f / 3);
			Assert.Null(ground(h).buildingInConstruction);
			Assert.False(h.shows("ConstructionBuilding(Clone)"));
			Assert.False(h.shows("upgradePanel/quickCompleteBtn"));
			Assert.Equal("160,000", h.text("upgradeBtn/priceTxt"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void theHospitalsRingListsItsFacilities()
	{
		using (GameHarness h = openGround()) {
			ground(h).subMenu.show("hospital");
			var ring = Host.activeObjects().Where(o => o.path.EndsWith("subMenu/sampleItem(Clone)/titleTxt"));
			Assert.Equal(new[] { "Hospital", "Health Centre", "Morale Room", "Physio Room" }, ring.Select(o => o.go.GetComponent<UnityEngine.UI.Text>().text));
			Assert.False(h.shows("upgradePanel"));
			Assert.Empty(h.errors);
		}
	}

	/// <summary>Opens the training screen, places the field in the Field scene and starts the penalty drill.</summary>
	static GameHarness openPenaltyDrill(string dataFile = null)
	{
		GameHarness h = new GameHarness(dataFile: dataFile);
		for (int i = 0; i < 50 && h.game.viewManager.currentViewType != ViewType.Overview; i++) h.act("wait 0.1");
		h.click("OverviewScreen(Clone)/leagueBtn");
		h.click("menuBtn");
		h.click("headerMenu/trainingBtn");
		// the training lists add their rows one by one, from the scene's root
		h.act("wait 1");
		loadScene(h, "Field", FieldScene);
		h.click("flickPage/penaltyPanel/startBtn");
		Assert.Equal(ViewType.FlickShot, h.game.viewManager.currentViewType);
		return h;
	}

	static FlickShotSceneVP field(GameHarness h) { return ((FlickShotSceneVC)h.game.viewManager.getCurrentView()).view; }

	/// <summary>The path of that child of the picker's row showing that player.</summary>
	static string pickerRow(string player, string child)
	{
		var rows = Host.activeObjects().Where(o => o.path.Contains("FlickShotModePopup(Clone)/playerList/content/") && o.path.EndsWith(")/nameTxt")).ToList();
		int n = rows.FindIndex(o => o.go.GetComponent<UnityEngine.UI.Text>().text == player);
		Assert.True(n >= 0, player + " is not listed");
		return "playerList/content/" + rows[n].go.transform.parent.name + "/" + child + "#" + (n + 1);
	}

	[Fact]
	public void aPickedPlayersShotIsRecordedAndReported()
	{
		// Carlos Rossi has no condition left; Jonas Garcia has enough for two penalties (the drill costs 5)
		string data = GameHarness.editedData(state => {
			foreach (JsonNode p in (JsonArray)state["players"]) {
				if ((int)p["id"] == 1103) p["condition"] = 0;
				if ((int)p["id"] == 1110) {
					p["condition"] = 10;
					p["special_training"]["2"] = new JsonObject { ["special_type"] = 2, ["total_score"] = 150, ["goal"] = 3, ["wasted"] = 1 };
				}
			}
		});
		using (GameHarness h = openPenaltyDrill(data)) {
			// the picker opens first and cannot be closed
			Assert.False(h.shows("FlickShotModePopup(Clone)/popupBack/(Visual)/closeBtn"));
			Assert.Equal(19, Host.activeObjects().Count(o => o.path.EndsWith("FlickShotModePopup(Clone)/playerList/content/playerRow(Clone)/nameTxt")));
			Assert.True(Host.find("modes/penaltyBtn").GetComponent<UnityEngine.UI.Toggle>().isOn);
			h.click(pickerRow("Carlos Rossi", "checkClickAreaBtn"));
			Assert.Equal("This player has no condition left. Pick another player.", h.text("AlertPopup(Clone)/descTxt"));
			h.click("AlertPopup(Clone)/okBtn");
			Assert.True(h.shows("FlickShotModePopup(Clone)"));
			Assert.Equal("", h.text("hud/playerNameTxt"));

			h.click(pickerRow("Jonas Garcia", "checkClickAreaBtn"));
			Assert.False(h.shows("FlickShotModePopup(Clone)"));
			Assert.Equal("Jonas Garcia", h.text("hud/playerNameTxt"));
			Assert.Equal("4", h.text("hud/totalAttemptTxt"));

			// the ball's time is up: the field scores the shot (a miss)
			field(h).calcScore();
			h.act("wait 0.1");
			JsonNode shot = Assert.Single(h.received("special_training"))["data"];
			Assert.Equal("{\"player_id\":1110,\"special_type\":2,\"is_goal\":false,\"score\":0}", shot.ToJsonString());
			Assert.Equal("5", h.text("hud/totalAttemptTxt"));
			Assert.Equal("2", h.text("hud/outTxt"));

			h.click("hud/reportBtn");
			Assert.Equal("5", h.text("FlickShotReportPopup(Clone)/actionTxt"));
			Assert.Equal("3", h.text("FlickShotReportPopup(Clone)/successTxt"));
			Assert.Equal("%60", h.text("FlickShotReportPopup(Clone)/successRateTxt"));
			Assert.Equal("150", h.text("FlickShotReportPopup(Clone)/scoreTxt"));
			Assert.Equal("Jonas Garcia", h.text("FlickShotReportPopup(Clone)/playerItem/nameTxt"));
			// the experience the penalty drill gives, column by column: set pieces 2, the rest (goalkeeping last) 0
			Assert.Equal(new[] { "% 0", "% 0", "% 0", "% 0", "% 0", "% 2", "% 0", "% 0", "% 0" },
				Enumerable.Range(1, 9).Select(i => h.text("FlickShotReportPopup(Clone)/playerItem/attrList/sampleItem(Clone)/percentTxt#" + i)));
			h.click("FlickShotReportPopup(Clone)/popupBack/(Visual)/closeBtn");

			// the next shot uses his condition up: the picker is forced again, with the alert
			field(h).calcScore();
			h.act("wait 0.1");
			Assert.Equal("%0", h.text("hud/condTxt"));
			Assert.True(h.shows("FlickShotModePopup(Clone)"));
			Assert.Equal("This player has no condition left. Pick another player.", h.text("AlertPopup(Clone)/descTxt"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void theCornerFreeKickAndPassDrillsRecordTheirShots()
	{
		using (GameHarness h = openPenaltyDrill()) {
			h.click(pickerRow("Jonas Garcia", "checkClickAreaBtn"));
			// the pass area lies beyond every pass length from the ball: the pass goes to its nearest point
			GameObject.Find("PassArea").transform.position = new Vector3(0, 0, 90);
			// the drill is changed in the field's picker; Jonas has 5 corners, no free kick and no pass
			string[] modes = { "cornerBtn", "freekickBtn", "passBtn" };
			int[] types = { 0, 1, 3 };
			string[] attempts = { "6", "1", "1" };
			for (int i = 0; i < modes.Length; i++) {
				h.click("hud/menuBtn");
				h.click("modes/" + modes[i]);
				h.click(pickerRow("Jonas Garcia", "checkClickAreaBtn"));
				field(h).calcScore();
				h.act("wait 0.1");
				Assert.Equal(types[i], (int)h.received("special_training")[i]["data"]["special_type"]);
				Assert.Equal(attempts[i], h.text("hud/totalAttemptTxt"));
			}
			Assert.Equal("%75", h.text("hud/condTxt"));
			Assert.Equal("90 m", h.text("hud/distanceTxt"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void offlineShotsAreNotSentAndTheFieldResets()
	{
		using (GameHarness h = openPenaltyDrill()) {
			h.click(pickerRow("Jonas Garcia", "checkClickAreaBtn"));
			h.server.stop();
			h.act("wait 0.5");
			Assert.Equal("Offline: your shots are not recorded.", h.text("hud/connStatTxt"));
			Assert.True(h.shows("hud/connectBtn"));
			field(h).calcScore();
			h.act("wait 0.1");
			Assert.Empty(h.received("special_training"));
			Assert.Equal("Jonas Garcia", field(h).playerData.name);
			Assert.Equal(model.data.training.SpecialTrainingType.Penalty, field(h).currentGameType);
		}
	}
}
