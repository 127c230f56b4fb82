/*
 * Tests for the store popup, in-game and platform purchases, the not-enough-resources popup opened
 * by ClubProxy.requirementControl, and the button layouts of the alert popup. store boots on
 * default or edited data, leaves the overview and taps a header stat. storePage reads the page of
 * the single open store popup, and notEnough fetches the single not-enough-resources popup. The
 * tests show the pages each entry point opens: tokens on 1, money on 2, health on 3, and the
 * go-to-store button on 0.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using controller.popup;
using model;
using model.data;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using view.popup;
using Xunit;

public class StoreTests
{
	const string MoneyRows = "listPageMoney/itemList/content/storeListItem(Clone)";
	const string TokenRows = "listPageToken/itemList/content/storeListItem(Clone)";

	/// <summary>Boots (on the data after edit, if any), leaves the Overview by its league button and taps a header stat.</summary>
	static GameHarness store(string stat, Action<JsonObject> edit = null)
	{
		// A null dataFile keeps the default data.
		GameHarness h = new GameHarness(dataFile: edit == null ? null : GameHarness.editedData(edit));
		h.click("OverviewScreen(Clone)/leagueBtn");
		// stat is a header button name such as "moneyBtn" or "tokenBtn".
		h.click("rightStatPanel/" + stat);
		return h;
	}

	static int storePage(GameHarness h)
	{
		// currPageNumber is read from the page view of the single store popup.
		return h.game.popupManager.allPopups.OfType<StorePopupVC>().Single().view.pageView.currPageNumber;
	}

	static NotEnoughResourcesPopupVC notEnough(GameHarness h)
	{
		return h.game.popupManager.allPopups.OfType<NotEnoughResourcesPopupVC>().Single();
	}

	//STORE

	[Fact]
	public void headerStatsOpenTheStoreOnTheirPageWithCampaignPrices()
	{
		using (GameHarness h = store("moneyBtn")) {
			Assert.Equal(2, storePage(h));
			Assert.True(Host.find("menu/moneyBtn").GetComponent<Toggle>().isOn);
			Assert.Equal("Balance: 500,000 Money", h.text("listPageMoney/balanceTxt"));
			Assert.Equal("10", h.text(MoneyRows + "/buyBtn/Text"));
			// 20 tokens with 25% off while the campaign runs
			Assert.Equal("15", h.text(MoneyRows + "/buyBtn/Text#2"));
			Assert.Equal("%25 OFF", h.text(MoneyRows + "/campaingBox/oldPriceTxt"));
			// 550 is the amount shown in the special offer box.
			Assert.Equal("550", h.text("overviewPage/specialOfferBox/amountTxt"));
			// The store opens with an alert over it, and okBtn dismisses it before the page
			// buttons are used.
			h.click("AlertPopup(Clone)/okBtn");
			h.click("overviewPage/healthBtn");
			Assert.Equal(3, storePage(h));
			Assert.True(Host.find("menu/healthBtn").GetComponent<Toggle>().isOn);
			// Only one menu toggle is on: health takes over from money.
			Assert.False(Host.find("menu/moneyBtn").GetComponent<Toggle>().isOn);
			h.click("StorePopup(Clone)/frame/closeBtn");
			Assert.False(h.shows("StorePopup(Clone)"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void inGameItemIsPaidInTokensAndUpdatesTheHeader()
	{
		using (GameHarness h = store("moneyBtn")) {
			h.click("AlertPopup(Clone)/okBtn");
			h.click(MoneyRows + "/buyBtn#2");
			// The second money row is store item 5.
			Assert.Equal(5, (int)h.received("buy_store_item").Single()["data"]["store_item_id"]);
			// 150 − 15 (the campaign price) = 135 tokens.
			Assert.Equal("135", h.text("rightStatPanel/tokenBtn/Text"));
			// 500,000 + 120,000 from the item = 620,000 money.
			Assert.Equal("620,000", h.text("rightStatPanel/moneyBtn/Text"));
			Assert.Equal("Store", h.text("AlertPopup(Clone)/frame/titleTxt"));
			Assert.Equal("Balance: 620,000 Money", h.text("listPageMoney/balanceTxt"));

			// two taps before the first reply: both are bought and each reply is shown
			h.click("AlertPopup(Clone)/okBtn");
			Button buy = Host.find(MoneyRows + "/buyBtn#2").GetComponent<Button>();
			// Invoking onClick directly twice sends both requests before any reply arrives.
			buy.onClick.Invoke();
			buy.onClick.Invoke();
			h.act("wait 0.2");
			// One earlier purchase plus the two new ones makes three.
			Assert.Equal(3, h.received("buy_store_item").Count);
			// 135 − 2 × 15 = 105, so both replies were applied.
			Assert.Equal("105", h.text("rightStatPanel/tokenBtn/Text"));
			Assert.Equal("Purchase complete.", h.text("AlertPopup(Clone)/descTxt"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void tokenPackWhileBillingAnswersUnpaidAddsNoToken()
	{
		using (GameHarness h = store("tokenBtn")) {
			Assert.Equal(1, storePage(h));
			Assert.Equal("Please enable in-app billing on your device to buy tokens.", h.text("AlertPopup(Clone)/descTxt"));
			Assert.Equal("1,200", h.text(TokenRows + "/amountTxt#3"));
			// With billing unavailable, the token rows show no buy button.
			Assert.False(h.shows(TokenRows + "/buyBtn"));
			h.click("AlertPopup(Clone)/okBtn");
			Assert.Empty(h.received("validate_transaction"));
			Assert.Equal("150", h.text("rightStatPanel/tokenBtn/Text"));
		}
	}

	[Fact]
	public void tokenPackPaidInThePlatformStoreIsValidatedAndAdded()
	{
		// Makes platform billing available at 0.99 USD. This is static state, so the finally block
		// turns it off again for later tests.
		UnityPurchasing.testMakeAvailable(true, 0.99m, "USD");
		try {
			using (GameHarness h = store("tokenBtn")) {
				Assert.False(h.shows("AlertPopup(Clone)"));
				Assert.Equal("USD 0.99", h.text(TokenRows + "/buyBtn/Text"));
				h.click(TokenRows + "/buyBtn");
				JsonNode sent = h.received("validate_transaction").Single()["data"];
				Assert.Equal("token_pack_small", (string)sent["cross_store_id"]);
				// The receipt carries the product id.
				Assert.Contains("token_pack_small", (string)sent["receipt"]);
				// 150 + 100 = 250, so the small pack adds 100 tokens.
				Assert.Equal("250", h.text("rightStatPanel/tokenBtn/Text"));
				Assert.Equal("Purchase complete.", h.text("AlertPopup(Clone)/descTxt"));
				Assert.Empty(h.errors);
			}
		} finally {
			UnityPurchasing.testMakeAvailable(false);
		}
	}

	[Fact]
	public void itemTheClubCannotPayOpensNotEnoughResourcesAndGoesToTheStore()
	{
		// 15 tokens pay the campaign price (15) of the 20-token item once, then not again
		using (GameHarness h = store("moneyBtn", s => s["clubs"].AsArray().Cast<JsonObject>().First(c => (int)c["id"] == 1)["token"] = 15)) {
			h.click("AlertPopup(Clone)/okBtn");
			h.click(MoneyRows + "/buyBtn#2");
			Assert.Single(h.received("buy_store_item"));
			// 15 − 15 = 0 tokens left.
			Assert.Equal("0", h.text("rightStatPanel/tokenBtn/Text"));
			h.click("AlertPopup(Clone)/okBtn");
			h.click(MoneyRows + "/buyBtn#2");
			// The second purchase is refused before any request goes out.
			Assert.Single(h.received("buy_store_item"));
			Assert.Equal("Not enough tokens\n", h.text("NotEnoughResourcesPopup(Clone)/descTxt"));
			Assert.Equal("GO TO STORE", h.text("NotEnoughResourcesPopup(Clone)/actionBtn/(Visual)/txt"));
			h.click("NotEnoughResourcesPopup(Clone)/actionBtn");
			Assert.False(h.shows("NotEnoughResourcesPopup(Clone)"));
			// The action button closes the popup and opens the store on page 0.
			Assert.Equal(0, storePage(h));
		}
	}

	//NOT ENOUGH RESOURCES

	[Fact]
	public void requirementListsShortResourcesThenLevelThenStadiumInOnePopup()
	{
		using (GameHarness h = new GameHarness()) {
			// club: 150 tokens, 500,000 money, 200 health/morale/condition; team level 3; stadium level 1
			Assert.True(ClubProxy.requirementControl(Requirement.create(150, 500000, 200, 200, 200, 3, 1)));
			Assert.Empty(h.game.popupManager.allPopups);

			// requirementControl opens the popup itself. With resources short it is of type
			// Resource and lists only those, even though level 1 and stadium 9 would also fail.
			Assert.False(ClubProxy.requirementControl(Requirement.create(151, 0, 201, 0, 201, 1, 9)));
			// The screen act runs before the popup is read.
			h.act("screen");
			Assert.Equal(NotEnoughResourceType.Resource, notEnough(h).type);
			Assert.Equal("Info", h.text("NotEnoughResourcesPopup(Clone)/frame/titleTxt"));
			Assert.Equal("Not enough tokens\nNot enough condition\nNot enough health\n", h.text("NotEnoughResourcesPopup(Clone)/descTxt"));
			h.click("NotEnoughResourcesPopup(Clone)/frame/closeBtn");

			// a required level below the team's (a higher tier) blocks; a higher one never does
			Assert.True(ClubProxy.requirementControl(Requirement.create(0, 0, 0, 0, 0, 4, 0)));
			// Level 2 and stadium 9 both fail, but the popup is of type ClubLevel, so the level
			// check comes before the stadium check.
			Assert.False(ClubProxy.requirementControl(Requirement.create(0, 0, 0, 0, 0, 2, 9)));
			h.act("screen");
			Assert.Equal(NotEnoughResourceType.ClubLevel, notEnough(h).type);
			Assert.Equal("OKAY", h.text("NotEnoughResourcesPopup(Clone)/actionBtn/(Visual)/txt"));
			h.click("NotEnoughResourcesPopup(Clone)/actionBtn");
			Assert.Empty(h.game.popupManager.allPopups);

			// Level 20 passes, and stadium 2 is above the club's 1, so only the stadium message is
			// shown.
			Assert.False(ClubProxy.requirementControl(Requirement.create(0, 0, 0, 0, 0, 20, 2)));
			h.act("screen");
			Assert.Equal("Your stadium level is not enough\n", h.text("NotEnoughResourcesPopup(Clone)/descTxt"));
			Assert.Equal("FACILITIES", h.text("NotEnoughResourcesPopup(Clone)/actionBtn/(Visual)/txt"));
			// FACILITIES closes the popup and opens the ground view.
			h.click("NotEnoughResourcesPopup(Clone)/actionBtn");
			Assert.Empty(h.game.popupManager.allPopups);
			Assert.Equal(ViewType.Ground, h.game.viewManager.currentViewType);
		}
	}

	//ALERT

	[Fact]
	public void alertShowsItsButtonsByTypeEachClosesItAndTextIsTranslatedOnce()
	{
		using (GameHarness h = new GameHarness()) {
			// "INFO" and "STORE" are keys, translated to "Info" and "Store".
			h.game.popupManager.show(new AlertPopupVC(AlertTypes.OK_DESCRIPTION, "INFO", "STORE"));
			h.act("screen");
			Assert.Equal("Info", h.text("AlertPopup(Clone)/frame/titleTxt"));
			Assert.Equal("Store", h.text("AlertPopup(Clone)/descTxt"));
			Assert.False(h.shows("AlertPopup(Clone)/yesBtn"));
			h.click("AlertPopup(Clone)/okBtn");
			Assert.Empty(h.game.popupManager.allPopups);

			// text given as shown is not translated again ("YES" is a key)
			h.game.popupManager.show(new AlertPopupVC(AlertTypes.YES_NO_DESCRIPTION, "Info", "YES", true));
			h.act("screen");
			// The fourth argument, true, marks the text as already shown, so "YES" stays as given.
			Assert.Equal("YES", h.text("AlertPopup(Clone)/descTxt"));
			Assert.False(h.shows("AlertPopup(Clone)/okBtn"));
			h.click("AlertPopup(Clone)/noBtn");
			h.game.popupManager.show(new AlertPopupVC(AlertTypes.YES_NO_DESCRIPTION, "INFO", "STORE"));
			h.act("screen");
			// yesBtn closes the alert just as noBtn and okBtn do.
			h.click("AlertPopup(Clone)/yesBtn");
			Assert.Empty(h.game.popupManager.allPopups);

			h.game.popupManager.show(new AlertPopupVC(AlertTypes.DESCRIPTION_ONLY, "INFO", "STORE"));
			h.act("screen");
			// A description-only alert has no ok, yes or no button; its frame close button removes
			// it.
			Assert.False(h.shows("AlertPopup(Clone)/okBtn") || h.shows("AlertPopup(Clone)/yesBtn") || h.shows("AlertPopup(Clone)/noBtn"));
			h.click("AlertPopup(Clone)/frame/closeBtn");
			Assert.Empty(h.game.popupManager.allPopups);
		}
	}
}
