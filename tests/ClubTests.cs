/*
 * Exercises the club profile, the kit editor, finance and staff screens opened from the header
 * menu, checking both the commands the fake server received and what the screen shows afterwards,
 * including the token count in the right stat panel, which starts at 150. open adds a short wait
 * after the menu press before any assertion runs, sprite reads the name of an Image's sprite to
 * see which kit pattern is drawn, and the two constants are the sign buttons of the TV and jersey
 * sponsor lists, where a "#n" suffix picks the n-th match.
 */
using System.Linq;
using controller.popup;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ClubTests
{
	/// <summary>Boots, leaves the Overview (header hidden there) by its league button and opens a screen from the menu.</summary>
	static GameHarness open(string btn)
	{
		GameHarness h = new GameHarness();
		h.click("OverviewScreen(Clone)/leagueBtn");
		h.click("menuBtn");
		h.click("headerMenu/" + btn);
		// Gives the opened screen 0.2 seconds to run before the first assertion.
		h.act("wait 0.2");
		return h;
	}

	static string sprite(string path) { return Host.find(path).GetComponent<Image>().sprite.name; }

	const string TvSign = "tvSponsorPage/list/content/sampleListItem(Clone)/signBtn";
	const string JerseySign = "jerseySponsorPage/list/content/sampleListItem(Clone)/signBtn";

	[Fact]
	public void clubInfoEditIsSentAndRefreshesTheProfile()
	{
		using (GameHarness h = open("clubBtn")) {
			Assert.Equal("Harbor City FC", h.text("ClubScreen(Clone)/nameTxt"));
			Assert.Equal("Stadium", h.text("clubDetailList/content/itemSample(Clone)/titleTxt#3"));
			Assert.Equal("Harbor Arena", h.text("clubDetailList/content/itemSample(Clone)/valueTxt#3"));

			h.click("editModeBtn");
			h.act("type clubInput Harbor Rovers");
			h.click("changeBtn");
			// The third nationality row is sent as "France".
			h.click("SelectionPopover(Clone)/list/content/listItemSample(Clone)#3");
			h.click("ChangeClubInfoPopup(Clone)/saveBtn");

			var sent = h.received("change_club_info").Single()["data"];
			Assert.Equal("Harbor Rovers", (string)sent["name"]);
			Assert.Equal("France", (string)sent["nationality"]);
			Assert.False(h.shows("ChangeClubInfoPopup(Clone)"));
			Assert.Equal("Harbor Rovers", h.text("ClubScreen(Clone)/nameTxt"));
			Assert.Equal("France", h.text("clubDetailList/content/itemSample(Clone)/valueTxt#2"));
			// The info change costs 5 tokens: 150 before, 145 after.
			Assert.Equal("145", h.text("rightStatPanel/tokenBtn/Text"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void badgeEditsACopyAndTheSavedKitShowsOnTheProfile()
	{
		using (GameHarness h = open("clubBtn")) {
			h.click("editBrandBtn");
			// While the editor is open it works on a copy: the club record still holds pattern 1
			// and the profile still draws pattern_1.
			h.click("patternToggle");
			h.click("listItemSample(Clone)#3");
			h.click("firstColorBtn");
			h.click("colorItemSample(Clone)#4");
			Assert.Equal(1, h.game.clubProxy.myClub.kit.pattern);
			Assert.Equal("pattern_1", sprite("ClubScreen(Clone)/logo/(Visual)/maskShapeImg/patternImg"));

			// Only saving sends the kit (the third pattern row goes out as pattern 2 with the
			// picked home colour) and redraws the profile with pattern_2.
			h.click("ClubLogoEditPopup(Clone)/saveBtn");

			var kit = h.received("save_club_kit").Single()["data"]["kit"];
			Assert.Equal(2, (int)kit["pattern"]);
			Assert.Equal("#1D428A", (string)kit["home_colors"][0]);
			Assert.False(h.shows("ClubLogoEditPopup(Clone)"));
			Assert.Equal("pattern_2", sprite("ClubScreen(Clone)/logo/(Visual)/maskShapeImg/patternImg"));
		}
	}

	[Fact]
	public void theColourPaletteStaysForAPickAndATapOutsideClosesIt()
	{
		using (GameHarness h = open("clubBtn")) {
			h.click("editBrandBtn");
			h.click("firstColorBtn");
			// A second press on the same colour button, then a pick, still leaves exactly one
			// palette open, not two and not none.
			h.click("firstColorBtn");
			h.click("colorItemSample(Clone)#4");
			Assert.Single(Host.activeObjects(), o => o.path.EndsWith("/ColorPalettePopover(Clone)"));

			// A tap on another control closes the palette.
			h.click("patternToggle");
			Assert.False(h.shows("ColorPalettePopover(Clone)"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void unchangedEditsCloseWithoutARequest()
	{
		using (GameHarness h = open("clubBtn")) {
			h.click("editModeBtn");
			// Saving either editor with nothing changed closes it without a request and spends no
			// tokens, so the count stays 150.
			h.click("ChangeClubInfoPopup(Clone)/saveBtn");
			h.click("editBrandBtn");
			h.click("symbolToggle");
			h.click("ClubLogoEditPopup(Clone)/saveBtn");

			Assert.False(h.shows("ChangeClubInfoPopup(Clone)"));
			Assert.False(h.shows("ClubLogoEditPopup(Clone)"));
			Assert.Empty(h.received("change_club_info"));
			Assert.Empty(h.received("save_club_kit"));
			Assert.Equal("150", h.text("rightStatPanel/tokenBtn/Text"));
		}
	}

	[Fact]
	public void financeShowsTheOverviewAndSignsASponsor()
	{
		using (GameHarness h = open("financeBtn")) {
			// Money is shown with thousands separators.
			Assert.Equal("269,000", h.text("overviewPage/totalIncomeSeasonTxt"));
			Assert.Equal("118,000", h.text("overviewPage/balanceSeasonTxt"));
			Assert.Equal("SIGNED", h.text(TvSign + "/(Visual)/txt"));

			// Two presses of the next arrow turn to the jersey sponsor page.
			h.click("scrollArrows/nextBtn");
			h.click("scrollArrows/nextBtn");
			Assert.Equal("Jersey Sponsors", h.text("leftTitlePanel/titleTxt"));
			h.click(JerseySign);

			// The first jersey sponsor is sponsorship_id 3; signing it marks the row SIGNED and
			// sets today's sponsorship income to 80,000.
			Assert.Equal(3, (int)h.received("sign_for_sponsorship").Single()["data"]["sponsorship_id"]);
			Assert.Equal("SIGNED", h.text(JerseySign + "/(Visual)/txt"));
			Assert.Equal("80,000", h.text("overviewPage/sponsorshipsTodayTxt"));
		}
	}

	[Fact]
	public void aSecondSponsorOfASignedTypeIsRefused()
	{
		using (GameHarness h = open("financeBtn")) {
			// The first TV row is already signed, so the second is refused on the client: an
			// alert, no request, and the row still reads SIGN.
			h.click(TvSign + "#2");

			Assert.Equal("You already have a sponsor of this type.", h.text("AlertPopup(Clone)/descTxt"));
			Assert.Empty(h.received("sign_for_sponsorship"));
			Assert.Equal("SIGN", h.text(TvSign + "/(Visual)/txt#2"));
		}
	}

	[Fact]
	public void staffUpgradeAsksAndShowsTheNewLevel()
	{
		using (GameHarness h = open("staffBtn")) {
			Assert.Equal(new[] { "Coach", "Doctor", "Scout", "Therapist", "Trainer" },
				Host.activeObjects().Where(o => o.path.EndsWith("listItemSample(Clone)/titleTxt")).Select(o => o.go.GetComponent<Text>().text));
			Assert.Equal("Level 1", h.text("listItemSample(Clone)/levelTxt"));
			// The first upgrade costs 10 tokens, so after it the count goes from 150 to 140.
			Assert.Equal("10", h.text("listItemSample(Clone)/upgradeBtn/(Visual)/icon/Text"));

			h.click("upgradeBtn");
			Assert.Equal("Do you want to upgrade Head Coach Adams?", h.text("AlertPopup(Clone)/descTxt"));
			// Only the yes button in the confirmation sends upgrade_staff.
			h.click("AlertPopup(Clone)/yesBtn");

			Assert.Equal("coach", (string)h.received("upgrade_staff").Single()["data"]["type"]);
			Assert.Equal("Level 2", h.text("listItemSample(Clone)/levelTxt"));
			Assert.Equal("140", h.text("rightStatPanel/tokenBtn/Text"));
		}
	}

	[Fact]
	public void staffUpgradeNeedsTheTokensAndANextLevel()
	{
		using (GameHarness h = open("staffBtn")) {
			// 9 tokens is one short of the cost of 10, so confirming opens the
			// not-enough-resources popup and nothing is sent.
			h.game.clubProxy.myClub.token = 9;
			h.click("upgradeBtn");
			h.click("AlertPopup(Clone)/yesBtn");
			Assert.IsType<NotEnoughResourcesPopupVC>(h.game.popupManager.getLastPopup());
			Assert.Empty(h.received("upgrade_staff"));
			h.click("NotEnoughResourcesPopup(Clone)/frame/closeBtn");

			h.game.clubProxy.myClub.token = 150;
			// Two upgrades take Level 1 to Level 3, the last one: the upgrade button is hidden and
			// the next-level description reads "-".
			for (int i = 0; i < 2; i++) {
				h.click("upgradeBtn");
				h.click("AlertPopup(Clone)/yesBtn");
			}
			Assert.Equal("Level 3", h.text("listItemSample(Clone)/levelTxt"));
			Assert.False(Host.find("listItemSample(Clone)").transform.Find("upgradeBtn").gameObject.activeSelf);
			Assert.Equal("-", h.text("listItemSample(Clone)/upgradedDescTxt"));
		}
	}
}
