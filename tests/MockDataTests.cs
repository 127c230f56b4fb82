/*
 * Loads every data store from mock data with no server running, then reads one value from each
 * store and the header's token text to check that the loads took effect and logged no errors.
 */
using cmd;
using Xunit;

public class MockDataTests
{
	[Fact]
	public void mockDataFillsTheStoresWithoutAServer()
	{
		using (GameHarness h = new GameHarness(withServer: false)) {
			CreateMockData.forUserProxy();
			CreateMockData.forClubProxy();
			CreateMockData.forGroundProxy();
			CreateMockData.forTeamProxy();
			CreateMockData.forMatchProxy();
			CreateMockData.forFixtureProxy();
			CreateMockData.forThemeProxy();
			// Leagues are loaded through the league proxy's own mock call with a path, not through
			// CreateMockData.
			h.game.leagueProxy.updateWithMock("mock/leagues");

			Assert.Equal("Mock User", h.game.userProxy.myUser.username);
			Assert.Equal("Mock Club", h.game.clubProxy.myClub.name);
			Assert.Equal("PitchLevel0", h.game.clubProxy.myClub.groundObjs["carpark"].asset_name);
			Assert.Equal(10, h.game.groundProxy.getDataById(1).quick_require.money);
			Assert.Equal(10, h.game.teamProxy.myCurrentTeam.formation[10].player_id);
			Assert.Equal(3, h.game.teamProxy.dataDic.Count);
			Assert.Equal("Mock Club", h.game.matchProxy.match.homeTeamObj.clubObj.name);
			Assert.NotNull(h.game.matchProxy.match.visitorTeamObj);
			Assert.Equal(5, h.game.fixtureProxy.dataDic.Count);
			// The theme mock load is expected to leave its store empty.
			Assert.Empty(h.game.themeProxy.dataDic);
			Assert.Equal("standard", h.game.leagueProxy.getDataById(1).league_type);
			Assert.Equal("1,232", h.text("rightStatPanel/tokenBtn/Text"));
			Assert.Empty(h.errors);
		}
	}
}
