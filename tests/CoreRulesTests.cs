/*
 * Checks shared rules directly: how PopupManager numbers, replaces and removes popups, how
 * SimpleJSONSerializer fills nested records and dictionaries from JSON and writes bools back, and
 * how Translate formats arguments and handles an unknown key. Tally is a small local record used
 * only to test dictionary fields.
 */
using System.Collections.Generic;
using System.Linq;
using controller.popup;
using model.data;
using model.data.team;
using SimpleJSON;
using view.popup;
using Xunit;

public class CoreRulesTests
{
	[Fact]
	public void popupIdsGrowAndSameTypedPopupsAreReplaced()
	{
		using (GameHarness h = new GameHarness()) {
			PopupManager popups = h.game.popupManager;
			AlertPopupVC first = new AlertPopupVC(AlertTypes.OK_DESCRIPTION, "INFO", "first", true);
			AlertPopupVC second = new AlertPopupVC(AlertTypes.OK_DESCRIPTION, "INFO", "second", true);
			popups.show(first);
			popups.show(second);
			// Each popup shown gets the id after the previous one.
			Assert.Equal(new[] { first.getId() + 1 }, new[] { second.getId() });

			AlertPopupVC third = new AlertPopupVC(AlertTypes.OK_DESCRIPTION, "INFO", "third", true);
			// Showing with true replaces the open popups of the same type, so third is the only
			// alert left; ids keep counting.
			popups.show(third, true);
			Assert.Equal(new List<IPopupViewController> { third }, popups.getPopupsByType(PopupTypes.ALERT));
			Assert.Equal(second.getId() + 1, third.getId());

			// An unknown id removes nothing.
			popups.removePopupById(third.getId() + 100);
			Assert.Same(third, popups.getLastPopup());
			popups.removePopupById(third.getId());
			// After the replacement, third was the last popup, so removing it leaves none.
			Assert.Null(popups.getLastPopup());
		}
	}

	[Fact]
	public void serializerFillsNestedRecordsAndWritesBoolsAsNumbers()
	{
		JSONClass json = (JSONClass)JSONNode.Parse("{\"id\":7,\"name\":\"Club\",\"kit\":{\"home_colors\":[\"#FF0000\"],\"pattern\":2},"
			+ "\"ground\":{\"3\":{\"id\":9,\"start_time\":10,\"end_time\":20}},\"signed_sponsorships\":[4,5]}");
		Club club = new Club();
		// deserialize returns the names of the fields it set; their order is not fixed, so they
		// are sorted first.
		List<string> changed = SimpleJSONSerializer.deserialize(json, club);
		Assert.Equal(new[] { "ground", "id", "kit", "name", "signed_sponsorships" }, changed.OrderBy(n => n).ToArray());
		Assert.Equal("#FF0000", club.kit.home_colors[0]);
		Assert.Equal(2, club.kit.pattern);
		// The object key "3" becomes the int key 3.
		Assert.Equal(20, club.ground[3].end_time);
		Assert.Equal(new List<int> { 4, 5 }, club.signed_sponsorships);

		Team team = new Team();
		SimpleJSONSerializer.deserialize((JSONClass)JSONNode.Parse("{\"formation\":[{\"x\":1,\"y\":2,\"player_id\":3}],\"strategy\":{\"counter\":true}}"), team);
		Assert.Equal(3, team.formation[0].player_id);
		Assert.True(team.strategy.counter);
		// Fields missing from the JSON keep the record's own value; attack comes out as 1 here.
		Assert.Equal(1, team.strategy.attack);

		JSONClass written = SimpleJSONSerializer.serialize(team.strategy);
		// Bools are written as numbers, true as 1 and false as 0, and read back from 1 and 0 as
		// bools.
		Assert.Equal(1, written["counter"].AsInt);
		Assert.Equal(0, written["offside"].AsInt);
		Strategy back = new Strategy();
		SimpleJSONSerializer.deserialize((JSONClass)JSONNode.Parse(written.ToString()), back);
		Assert.True(back.counter);
		Assert.False(back.offside);

		Tally tally = new Tally();
		SimpleJSONSerializer.deserialize((JSONClass)JSONNode.Parse("{\"goals\":{\"home\":2,\"away\":1},\"ratings\":{\"7\":6.5}}"), tally);
		Assert.Equal(2, tally.goals["home"]);
		Assert.Equal(1, tally.goals["away"]);
		// Keys are parsed to int and values to float, so "7" becomes 7 and 6.5 becomes 6.5f.
		Assert.Equal(6.5f, tally.ratings[7]);
	}

	/// <summary>A record holding dictionaries of plain numbers.</summary>
	public class Tally
	{
		public Dictionary<string, int> goals;
		public Dictionary<int, float> ratings;
	}

	[Fact]
	public void translateFormatsArgumentsAndGivesBackAMissingKey()
	{
		Assert.Equal("Loading...", "LOADING".Translate());
		Assert.Equal("Do you want to upgrade Head Coach?", "STAFF_WANT_UPGRADE".Translate("Head Coach"));
		// An unknown key comes back unchanged and the arguments are ignored.
		Assert.Equal("NO_SUCH_KEY", "NO_SUCH_KEY".Translate("x"));
	}
}
