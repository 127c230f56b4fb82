/*
 * Boot tests. With the server running, the game logs in once and lands on the overview with the
 * next fixture, an hh:mm:ss countdown and the token count. Without a server it stays unready and
 * shows the offline button in the header. Once a server is started, tapping that button logs in
 * and reaches the overview.
 */
using System.Linq;
using Xunit;

public class StartTests
{
	[Fact]
	public void bootsThroughLoginToTheOverview()
	{
		using (GameHarness h = new GameHarness()) {
			Assert.True(h.game.gameStateReady);
			Assert.Single(h.received("login"));
			Assert.Equal(ViewType.Overview, h.game.viewManager.currentViewType);
			Assert.Equal("Harbor City FC", h.text("OverviewScreen(Clone)/fixturePanel/homeNameTxt"));
			Assert.Equal("Northgate Athletic", h.text("fixturePanel/visitorNameTxt"));
			Assert.Matches(@"^\d\d:\d\d:\d\d$", h.text("fixturePanel/remainingTimeTxt"));
			Assert.Equal("150", h.text("rightStatPanel/tokenBtn/Text"));
			Assert.Empty(h.errors);
		}
	}

	[Fact]
	public void offlineHeaderRetriesTheLogin()
	{
		using (GameHarness h = new GameHarness(withServer: false)) {
			Assert.False(h.game.serverConnector.isSocketConnected);
			Assert.False(h.game.gameStateReady);
			Assert.True(h.shows("offlineStatBtn"));
			Assert.False(h.shows("onlineStatImg"));

			// The server starts only after boot, so the single login has to come from the offline
			// button tap.
			h.startServer();
			h.click("offlineStatBtn");
			Assert.True(h.game.serverConnector.isOnline);
			Assert.Single(h.received("login"));
			Assert.Equal(ViewType.Overview, h.game.viewManager.currentViewType);
			Assert.True(h.shows("onlineStatImg"));
		}
	}
}
