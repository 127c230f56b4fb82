/*
 * Shows a played match in a paged popup with highlight, detail and statistic pages. matchId must
 * be set before init, which builds the view hidden at zero alpha, inits the pages and requests the
 * match history from the server. When get_match_history arrives, the popup becomes visible and
 * updateView fills every page from the fixture proxy. A request failure before that closes the
 * popup.
 */
namespace controller.popup
{
	using UnityEngine;
	using UnityEngine.Events;
	using SimpleJSON;
	
	using model.data.match;
	using model.data.league;
	using view.popup.matchhistory;

	public class MatchHistoryPopupVC : BasePopupVC<MatchHistoryPopupVP>, IPopupViewController
	{	
		/// <summary>
		/// Set by the caller before init, and used both for the request and for the two fixture
		/// proxy lookups.
		/// </summary>
		public int matchId;

		private Match _match;
		
		public MatchHistoryPopupVC()
		{
		}
		
		public void init()
		{	
			createView("MatchHistoryPopup");
			Messenger.AddListener<JSONClass>("get_match_history", onMatchHistory);
			Messenger.AddListener<JSONClass>("eventrequestfailed", onServerReqFailed);
			
			this.view.popupBack.closeBtn.onClick.AddListener(
				delegate() {closeHandler();}
			);
			
			this.view.pageView.onPageChanged += onPageChanged;
			this.view.pageView.changeCurrentPage(0, false);

			this.view.highlightPage.init ();
			this.view.detailsPage.init ();
			this.view.statisticPage.init ();

			this.view.GetComponent<CanvasGroup> ().alpha = 0;

			GameManager.instance.serverConnector.getMatchHistoryReq (matchId);
		}

		public void destroy()	{
			Messenger.RemoveListener<JSONClass>("get_match_history", onMatchHistory);
			Messenger.RemoveListener<JSONClass>("eventrequestfailed", onServerReqFailed);
			
			this.view.popupBack.closeBtn.onClick.RemoveAllListeners();
		}
		
		public PopupTypes getType()
		{
			return PopupTypes.MATCH_HISTORY;
		}
		
		public GameObject getView()
		{
			return this.view.gameObject;
		}

		// CLOSE BUTTON LISTENER
		private void closeHandler()	{
			GameManager.instance.popupManager.removePopupById(id);
		}

		public void updateView() {
			Fixture fixture = GameManager.instance.fixtureProxy.getFixtureById (matchId);

			// The current team is switched to match the fixture's standard or u21 league type, so
			// the team id passed to updatePage belongs to that kind of team; other league types
			// leave it unchanged.
			if (fixture.leagueObj.league_type == "standard" && GameManager.instance.teamProxy.myCurrentTeam.type != "standard")
				GameManager.instance.teamProxy.changeCurrentTeam ("standard");
			else if (fixture.leagueObj.league_type == "u21" && GameManager.instance.teamProxy.myCurrentTeam.type != "u21")
				GameManager.instance.teamProxy.changeCurrentTeam ("u21");

			this.view.updatePage (this._match, GameManager.instance.teamProxy.myCurrentTeam.id);
			this.view.highlightPage.updatePage (this._match);
			this.view.detailsPage.updatePage (this._match, fixture);
			this.view.statisticPage.updatePage (this._match);
		}

		private void onPageChanged(int currPage, int totalPage) {
		}

		// PAGE UPDATE HANDLER
		private void onMatchHistory(JSONClass result) {
			// Removing the failure listener here means a later failed request of any kind no
			// longer closes a popup whose data has arrived.
			this.view.GetComponent<CanvasGroup> ().alpha = 1;
			Messenger.RemoveListener<JSONClass>("eventrequestfailed", onServerReqFailed);
			
			this._match = GameManager.instance.fixtureProxy.getDataById (matchId).match_history;
			updateView ();
		}

		// SERVER REQ FAILED HANDLER
		private void onServerReqFailed(JSONClass json) {
			GameManager.instance.popupManager.removePopupById (getId ());
		}

		int IPopupViewController.getId ()
		{
			return this.getId ();
		}
		
		void IPopupViewController.setId (int id)
		{
			this.setId (id);
		}
		
		string IPopupViewController.getCustomId ()
		{
			return this.getCustomId ();
		}
		
		void IPopupViewController.setCustomId (string customId)
		{
			this.setCustomId (customId);
		}
	}
}
