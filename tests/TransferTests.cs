/*
 * Tests of the transfer market and the player detail popup, driven through a GameHarness that
 * clicks controls by path and records each request the server received. Helpers open a header menu
 * screen, or one of my squad's players, and read rows straight from a list's ItemList. When
 * several rows share a path, a row is tapped by its GameObject instead of by path. Each test then
 * checks the detail popup's tabs, the texts shown, the requests sent and the proxies' data.
 */
using System.Collections.Generic;
using System.Linq;
using controller;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using view.common;
using Xunit;

public class TransferTests
{
	/// <summary>
	/// Path prefix of the detail popup, joined to child names for h.text, h.shows, h.click and
	/// tabs().
	/// </summary>
	const string Detail = "PlayerDetailPopup(Clone)/";

	/// <summary>Boots, leaves the Overview (where the header is hidden) and opens a header menu screen.</summary>
	static GameHarness open(string menuBtn)
	{
		GameHarness h = new GameHarness();
		h.click("OverviewScreen(Clone)/leagueBtn");
		h.click("menuBtn");
		h.click("headerMenu/" + menuBtn);
		return h;
	}

	/// <summary>The shown rows of a list, in list order.</summary>
	static List<GameObject> rows(string list)
	{
		ItemList items = Host.find(list).GetComponent<ItemList>();
		// Walks the indices from 0 to getAllItems().Count - 1 in index order and drops null rows
		// and rows not active in the hierarchy, so a hidden row never counts toward a name list or
		// a row count.
		return Enumerable.Range(0, items.getAllItems().Count).Select(i => items.getItemByIndex(i))
			.Where(r => r != null && r.activeInHierarchy).ToList();
	}

	/// <summary>What the one request of that name carried.</summary>
	static System.Text.Json.Nodes.JsonNode sent(GameHarness h, string cmd) { return h.received(cmd).Single()["data"]; }

	/// <summary>
	/// transform.Find with a plain name searches only direct children, so a row without its own
	/// nameTxt child throws here.
	/// </summary>
	static string name(GameObject row) { return row.transform.Find("nameTxt").GetComponent<Text>().text; }

	static List<string> names(string list) { return rows(list).Select(name).ToList(); }

	/// <summary>A player's tap on this very object (rows share their paths).</summary>
	static void tap(GameObject go)
	{
		// Invokes the click handlers of this one object directly, without a path lookup or a
		// raycast, so the right row is tapped even when its siblings have the same path;
		// Host.settle runs before the test reads the screen.
		foreach (IPointerClickHandler c in go.GetComponents<Component>().OfType<IPointerClickHandler>()) c.OnPointerClick(new PointerEventData(null));
		Host.settle();
	}

	static void tapRow(string list, string player, string button = null)
	{
		// First throws when no shown row carries that name; button names a direct child of the
		// row, such as checkClickAreaBtn.
		GameObject row = rows(list).First(r => name(r) == player);
		tap(button == null ? row : row.transform.Find(button).gameObject);
	}

	/// <summary>Opens one of my players from the squad's player list.</summary>
	static GameHarness mine(string player)
	{
		GameHarness h = open("squadBtn");
		// Tapping the row's check area opens the PlayerDetailPopup for that player;
		// detailTabsFitWhosePlayerItIs checks the name it shows.
		tapRow("playerListPage/playerList", player, "checkClickAreaBtn");
		return h;
	}

	static List<string> tabs()
	{
		// Keeps only the children that have a Toggle, in the order Host.activeObjects returns
		// them, because the tests compare exact tab sequences.
		return Host.activeObjects().Where(o => o.path.Contains(Detail + "tabs/") && o.go.GetComponent<Toggle>() != null)
			.Select(o => o.go.name).ToList();
	}

	static bool isOn(string tab) { return Host.find(Detail + "tabs/" + tab).GetComponent<Toggle>().isOn; }

	static void confirm(GameHarness h, string sign, string accept)
	{
		// The sign and accept buttons are clicked only after the contract tab is switched on; each
		// test passes a matching pair, such as auctionSignBtn and auctionAcceptBtn.
		h.act("toggle tabs/contractBtn");
		h.click(sign);
		h.click(accept);
	}

	[Fact]
	public void marketShowsMyBidsFirstAndRowsOpenTheirPages()
	{
		using (GameHarness h = open("transferBtn")) {
			// Opening the screen fetches the lists exactly once.
			Assert.Single(h.received("get_transfer_lists"));
			Assert.Equal(new[] { "Omar Larsen", "Niko Eriksen" }, names("auctionList"));
			Assert.Equal(new[] { true, false }, rows("auctionList").Select(r => r.transform.Find("highlightImg").gameObject.activeSelf));
			Assert.DoesNotContain(rows("scoutList").Concat(rows("followingList")), r => r.transform.Find("highlightImg").gameObject.activeSelf);
			Assert.Equal(new[] { "Alan Duran", "Arda Olsen" }, names("scoutList"));
			Assert.Equal(new[] { "Omar Larsen", "Alan Duran", "Hugo Weber", "Deniz Fischer" }, names("followingList"));

			tapRow("auctionList", "Niko Eriksen");
			Assert.True(isOn("auctionBtn"));
			Assert.Equal("238,140", h.text("auctionPage/bestOfferTxt"));
			h.click(Detail + "popupBack/closeBtn");
			Assert.False(h.shows("PlayerDetailPopup(Clone)"));

			tapRow("scoutList", "Arda Olsen");
			Assert.True(isOn("offersBtn"));
			Assert.Equal("BUY", h.text("updateOfferBtn/v/txt"));
			Assert.Equal("30", h.text("updateOfferBtn/v/icon/Text"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void aColumnSortsAndASecondTapReverses()
	{
		using (GameHarness h = open("transferBtn")) {
			// The first tap sorts by name ascending and the second tap reverses the order.
			h.click("nameSort0Btn");
			Assert.Equal(new[] { "Niko Eriksen", "Omar Larsen" }, names("auctionList"));
			h.click("nameSort0Btn");
			Assert.Equal(new[] { "Omar Larsen", "Niko Eriksen" }, names("auctionList"));
			h.click("ageSort2Btn");
			List<int> ages = rows("followingList").Select(r => int.Parse(r.transform.Find("ageTxt").GetComponent<Text>().text)).ToList();
			Assert.Equal(ages.OrderBy(a => a), ages);
			Assert.Equal(4, ages.Count);
			// following one more brings new lists in the server's order: the same column sorts them
			tapRow("scoutList", "Arda Olsen");
			h.click(Detail + "followBtn");
			h.click(Detail + "popupBack/closeBtn");
			// Because the lists were rebuilt, a single tap here sorts ascending again instead of
			// reversing the earlier sort.
			h.click("ageSort2Btn");
			ages = rows("followingList").Select(r => int.Parse(r.transform.Find("ageTxt").GetComponent<Text>().text)).ToList();
			Assert.Equal(ages.OrderBy(a => a), ages);
			Assert.Equal(5, ages.Count);
		}
	}

	[Fact]
	public void detailTabsFitWhosePlayerItIs()
	{
		using (GameHarness h = open("transferBtn")) {
			tapRow("auctionList", "Niko Eriksen");
			// Whose player it is picks the last tab: auctionBtn for an auction player, offersBtn
			// for a scouted or followed one.
			Assert.Equal(new[] { "overviewBtn", "rewardBtn", "statsBtn", "auctionBtn" }, tabs());
			Assert.False(h.shows(Detail + "editBtn"));
			h.click(Detail + "popupBack/closeBtn");
			tapRow("scoutList", "Arda Olsen");
			Assert.Equal(new[] { "overviewBtn", "rewardBtn", "statsBtn", "offersBtn" }, tabs());
			// The offer slider appears for a followed player but not for a scouted one, who is
			// bought at a fixed price.
			Assert.False(h.shows("makeOfferPage/offerSlider"));
			h.click(Detail + "popupBack/closeBtn");
			tapRow("followingList", "Deniz Fischer");
			Assert.Equal(new[] { "overviewBtn", "rewardBtn", "statsBtn", "offersBtn" }, tabs());
			Assert.True(h.shows("makeOfferPage/offerSlider"));
			h.click(Detail + "popupBack/closeBtn");
			// waiting_for_transfer: nothing to trade
			tapRow("followingList", "Hugo Weber");
			Assert.Equal(new[] { "overviewBtn", "rewardBtn", "statsBtn" }, tabs());
		}
		using (GameHarness h = mine("Alan Duran")) {
			// My own player gets contract and offer tabs and the edit button, but no follow
			// button.
			Assert.Equal(new[] { "overviewBtn", "rewardBtn", "statsBtn", "contractBtn", "offersBtn" }, tabs());
			Assert.True(h.shows(Detail + "editBtn"));
			Assert.False(h.shows(Detail + "followBtn"));
			Assert.Equal("Alan Duran", h.text(Detail + "playerNameTxt"));
			// The harness errors are joined into the failure message so they are visible when this
			// check fails.
			Assert.True(h.errors.Count == 0, string.Join("\n", h.errors));
		}
	}

	[Fact]
	public void followAndUnfollow()
	{
		using (GameHarness h = open("transferBtn")) {
			tapRow("scoutList", "Arda Olsen");
			Assert.Equal("FOLLOW", h.text(Detail + "followBtn/Text"));
			h.click(Detail + "followBtn");
			// The follow_player requests are read by their index: the first carries follow true,
			// the second false, and a third click adds him back to the list.
			Assert.True((bool)h.received("follow_player")[0]["data"]["follow"]);
			Assert.Equal("UNFOLLOW", h.text(Detail + "followBtn/Text"));
			Assert.Contains("Arda Olsen", names("followingList"));
			h.click(Detail + "followBtn");
			Assert.False((bool)h.received("follow_player")[1]["data"]["follow"]);
			Assert.Equal("FOLLOW", h.text(Detail + "followBtn/Text"));
			Assert.DoesNotContain("Arda Olsen", names("followingList"));
			h.click(Detail + "followBtn");
			Assert.Contains("Arda Olsen", names("followingList"));
		}
	}

	[Fact]
	public void editNeedsANameOfThreeLettersAndANumber()
	{
		using (GameHarness h = mine("Alan Duran")) {
			h.click(Detail + "editBtn");
			// A two-letter name is refused with the translated alert, and then an empty number is
			// refused too; neither case sends change_player_info.
			h.act("type nameInput Al");
			h.click("ChangePlayerInfoPopup(Clone)/saveBtn");
			Assert.Equal("ALERT_CHECK_INPUT_FIELDS".Translate(), h.text("AlertPopup(Clone)/descTxt"));
			h.click("AlertPopup(Clone)/okBtn");
			h.act("type nameInput Alan Newman");
			h.act("type numberInput");
			h.click("ChangePlayerInfoPopup(Clone)/saveBtn");
			Assert.True(h.shows("AlertPopup(Clone)"));
			h.click("AlertPopup(Clone)/okBtn");
			Assert.Empty(h.received("change_player_info"));

			h.act("type numberInput 21");
			h.click("changeBtn");
			// The nationality rows are matched on their v/txt child and tapped as objects.
			tap(rows("SelectionPopover(Clone)/list").First(r => r.transform.Find("v/txt").GetComponent<Text>().text == "Germany"));
			Assert.Equal("Germany", h.text("langTitleTxt"));
			h.click("ChangePlayerInfoPopup(Clone)/saveBtn");
			var data = sent(h, "change_player_info");
			Assert.Equal(("Alan Newman", 21, "Germany"), ((string)data["name"], (int)data["number"], (string)data["nationality"]));
			Assert.False(h.shows("ChangePlayerInfoPopup(Clone)"));
			Assert.Equal("Alan Newman", h.text(Detail + "playerNameTxt"));
			Assert.Equal("147", h.text("rightStatPanel/tokenBtn/Text"));
		}
	}

	[Fact]
	public void trainingOpensTheTrainingScreenWithThePlayer()
	{
		using (GameHarness h = mine("Alan Duran")) {
			h.click(Detail + "gotoTrainingBtn");
			Assert.Equal(ViewType.Training, h.game.viewManager.currentViewType);
			// 1101 is Alan Duran's id, the same id the morale and auction tests expect in their
			// requests.
			Assert.Equal(1101, ((TrainingScreenVC)h.game.viewManager.getCurrentView()).preSelectedPlayerId);
			Assert.False(h.shows("PlayerDetailPopup(Clone)"));
		}
	}

	[Fact]
	public void moraleOpensTheHealPopover()
	{
		using (GameHarness h = mine("Alan Duran")) {
			h.click("overviewPage/moraleBtn");
			h.click("TrainingFixPopover(Clone)/fixBtn");
			var data = sent(h, "use_boost");
			Assert.Equal(new[] { 1101 }, data["player_ids"].AsArray().Select(n => (int)n));
			// The boost type is compared as an int because the request carries it as a number.
			Assert.Equal((int)model.data.team.PlayerBoostType.Morale, (int)data["type"]);
		}
	}

	[Fact]
	public void renewTheContractForThePriceItShows()
	{
		using (GameHarness h = mine("Tomas Jensen")) {
			// the money shown is wage x renew ratio, far below the player's value
			int cost = Mathf.CeilToInt(h.game.playerProxy.getDataById(1119).wage * h.game.settingsProxy.data.player_contract_renew_ratio);
			h.game.clubProxy.myClub.money = cost - 1;
			confirm(h, "contractSignBtn", "contractAcceptBtn");
			Assert.True(h.shows("NotEnoughResourcesPopup(Clone)"));
			Assert.Empty(h.received("extend_contract"));
			h.click("NotEnoughResourcesPopup(Clone)/frame/closeBtn");
			h.game.clubProxy.myClub.money = cost;
			// The second try clicks only accept, because the popup stays on the contract tab after
			// the not-enough-resources popup closes.
			h.click("contractAcceptBtn");
			Assert.Equal(1119, (int)sent(h, "extend_contract")["player_id"]);
			Assert.Equal("2 years left on the contract", h.text("contractPanel/contractDescTxt"));
		}
	}

	[Fact]
	public void sendToAuctionThenNoBidOnMyOwnPlayer()
	{
		using (GameHarness h = mine("Alan Duran")) {
			confirm(h, "auctionSignBtn", "auctionAcceptBtn");
			Assert.Equal(1101, (int)sent(h, "send_to_auction")["player_id"]);
			Assert.Contains("auctionBtn", tabs());
			h.act("toggle tabs/auctionBtn");
			// Bidding is hidden on an auction of my own player.
			Assert.False(h.shows("auctionPage/bidBtn"));
		}
	}

	[Fact]
	public void auctionIsRefusedWithoutMoreDaysThanTheAuctionLasts()
	{
		using (GameHarness h = mine("Tomas Jensen")) {
			confirm(h, "auctionSignBtn", "auctionAcceptBtn");
			Assert.Equal("ALERT_RENEW_PLAYER_CONTRACT_BEFORE_SELL".Translate(), h.text("AlertPopup(Clone)/descTxt"));
			// The refusal is decided before any request is made, so nothing reaches the server.
			Assert.Empty(h.received("send_to_auction"));
		}
	}

	[Fact]
	public void agentBuysOnlyWhileTheSquadHasMoreThanEighteen()
	{
		using (GameHarness h = mine("Bruno Kaya")) {
			confirm(h, "agentSignBtn", "agentAcceptBtn");
			Assert.Equal(1102, (int)sent(h, "sell_to_agent")["player_id"]);
			Assert.Equal("PLAYER_DETAIL_SOLD_AGENT".Translate(), h.text("AlertPopup(Clone)/descTxt"));
			Assert.False(h.shows("PlayerDetailPopup(Clone)"));
			h.click("AlertPopup(Clone)/okBtn");

			tapRow("playerListPage/playerList", "Carlos Rossi", "checkClickAreaBtn");
			confirm(h, "agentSignBtn", "agentAcceptBtn");
			Assert.Equal("ALERT_PLAYER_COUNT_NOT_ENOUGH_SELL".Translate(), h.text("AlertPopup(Clone)/descTxt"));
			// The first sale goes through; the second, with the squad one player smaller, is
			// refused before a second sell_to_agent is sent.
			Assert.Single(h.received("sell_to_agent"));
		}
	}

	[Fact]
	public void deleteThenAcceptAnOffer()
	{
		using (GameHarness h = mine("Sami Costa")) {
			h.act("toggle tabs/offersBtn");
			Assert.Equal("250,640", h.text("seeOffersPage/bestOfferTxt"));
			GameObject northgate = rows("seeOffersPage/offerList").First(r => r.transform.Find("clubName").GetComponent<Text>().text == "Northgate Athletic");
			// The offer rows share a path, so the delete button is tapped on the row found by its
			// club name.
			tap(northgate.transform.Find("deleteBtn").gameObject);
			Assert.Equal(9002, (int)sent(h, "delete_offer")["offer_id"]);
			Assert.Single(rows("seeOffersPage/offerList"));
			// With only one row left, the path reaches it without ambiguity.
			h.click("offerList/content/offerItemSample(Clone)/acceptBtn");
			Assert.Equal(9001, (int)sent(h, "accept_offer")["offer_id"]);
			// Accepting offer 9001 moves the player to the club that made it.
			Assert.Equal("Riverside United", h.text(Detail + "teamNameTxt"));
		}
	}

	[Fact]
	public void makeAnOfferFromTheSlider()
	{
		using (GameHarness h = open("transferBtn")) {
			tapRow("followingList", "Deniz Fischer");
			h.act("toggle tabs/offersBtn");
			h.act("slide makeOfferPage/offerSlider 0.05");
			// A slider value of 0.05 shows 250,000, and the request carries exactly that amount.
			Assert.Equal("250,000", h.text("makeOfferPage/newOfferTxt"));
			h.click("updateOfferBtn");
			var data = sent(h, "make_offer");
			Assert.Equal((1301, 250000), ((int)data["player_id"], (int)data["money"]));
			Assert.Equal("250,000", h.text("makeOfferPage/currOfferTxt"));
			Assert.Equal("148", h.text("rightStatPanel/tokenBtn/Text"));
		}
	}

	[Fact]
	public void aScoutedPlayerIsBoughtForHisPriceInTokens()
	{
		using (GameHarness h = open("transferBtn")) {
			tapRow("scoutList", "Arda Olsen");
			Assert.False(h.shows("overviewPage/healthBtn"));
			h.click("updateOfferBtn");
			// A scouted player is bought with money 0 and paid for in tokens; the header then
			// shows 120.
			Assert.Equal(0, (int)sent(h, "make_offer")["money"]);
			Assert.Equal("120", h.text("rightStatPanel/tokenBtn/Text"));
			Assert.Equal("Harbor City FC", h.text(Detail + "teamNameTxt"));
			Assert.Contains("contractBtn", tabs());
			// now my player: his health, morale and condition can be fixed from the overview
			Assert.True(new[] { "healthBtn", "moraleBtn", "condBtn" }.All(b => h.shows("overviewPage/" + b)));
		}
	}

	[Fact]
	public void bidInAnAuction()
	{
		using (GameHarness h = open("transferBtn")) {
			tapRow("auctionList", "Niko Eriksen");
			// The button shows the bid's token cost. After the bid, the best offer rises to
			// 250,047 and my club heads the auction list.
			Assert.Equal("2", h.text("bidBtn/v/icon/Text"));
			h.click("auctionPage/bidBtn");
			Assert.Equal(1211, (int)sent(h, "bid_to_auction")["player_id"]);
			Assert.Equal("250,047", h.text("auctionPage/bestOfferTxt"));
			Assert.Equal("Harbor City FC", rows(Detail + "pageView/content/auctionPage/auctionList")[0].transform.Find("clubName").GetComponent<Text>().text);
			Assert.Equal("148", h.text("rightStatPanel/tokenBtn/Text"));
			h.click("auctionPage/bidBtn");
			// A second bid leaves three offers both in the player's data and in the shown list.
			Assert.Equal((3, 3), (h.game.playerProxy.getDataById(1211).auction_offers.Count, rows(Detail + "pageView/content/auctionPage/auctionList").Count));
		}
	}

	[Fact]
	public void aFailedRequestClosesThePopup()
	{
		using (GameHarness h = open("transferBtn")) {
			// The server is stopped before the tap, so the request the row makes fails.
			h.server.stop();
			h.act("wait 0.2");
			tapRow("auctionList", "Niko Eriksen");
			Assert.False(h.shows("PlayerDetailPopup(Clone)"));
			// Checks that the popup was removed from the popup manager, not only hidden.
			Assert.Empty(h.game.popupManager.getPopupsByType(controller.popup.PopupTypes.PLAYER_DETAIL));
		}
	}
}
