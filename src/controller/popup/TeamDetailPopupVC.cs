/*
 * Shows a team's details popup with its players, overview and fixtures. viewReady wires the close
 * button and server messages. It then renders at once for the user's current team, or hides the
 * view and requests the team's details. The reply, or a change_player_info message, comes back
 * through onServerResponse to updateView. Any failed request closes the popup until the first
 * successful reply.
 */
using System.Collections.Generic;
using model.data;
using model.data.team;
using UnityEngine;
using UnityEngine.UI;
using view.popup.teamdetail;
using SimpleJSON;
using System.Linq;

namespace controller.popup
{
	public class TeamDetailPopupVC : BasePopupVC<view.popup.teamdetail.TeamDetailPopupVP>, IPopupViewController
	{
		public int teamId;

		public TeamDetailPopupVC()
		{

		}

		public void init(){
			createView ("TeamDetailPopup", true);	// xml name

		}

		internal override void viewReady ()
		{
			base.viewReady ();
			view.closeBtn.onClick.AddListener (() => {
				closeHandler();
			});
			view.init ();

			Messenger.AddListener<JSONClass> ("get_team_details",onServerResponse);			
			Messenger.AddListener<JSONClass> ("change_player_info", onServerResponse);
			Messenger.AddListener<JSONClass> ("eventrequestfailed", onServerReqFailed);
			

			// Only the user's current team is treated as loaded; any other team is fetched even if
			// it is cached.
			if (teamId == GameManager.instance.teamProxy.myCurrentTeam.id) {
				//if team is in data do not make request
				updateView ();
			}else{
				view.GetComponent<CanvasGroup> ().alpha = 0f;	//wait for server response
				GameManager.instance.serverConnector.getTeamDetailsReq(teamId);
			}
		

		}

		/// <summary>
		/// Removes the three message listeners and the close button's handler added in viewReady.
		/// </summary>
		public void destroy ()
		{

			Messenger.RemoveListener<JSONClass> ("get_team_details", onServerResponse);
			Messenger.RemoveListener<JSONClass> ("change_player_info", onServerResponse);
			Messenger.RemoveListener<JSONClass> ("eventrequestfailed", onServerReqFailed);
			view.closeBtn.onClick.RemoveAllListeners();
		}
		public PopupTypes getType(){
			return PopupTypes.TEAM_DETAIL;
		}
		public GameObject getView(){
			return view.gameObject;
		}


		private void onServerResponse(JSONClass json)
		{
			Messenger.RemoveListener<JSONClass> ("eventrequestfailed", onServerReqFailed);
			updateView();
		}
		private void onServerReqFailed(JSONClass json)
		{		
			GameManager.instance.popupManager.removePopupById (getId ());
		}

		public void updateView()
		{
			DebugUtil.LogJS (string.Format ("TeamDetailPopupVC updateView teamId: {0} ", teamId), DebugTags.CHECK_POINT);
			// Undoes the hiding done in viewReady while waiting for the reply.
			view.GetComponent<CanvasGroup> ().alpha = 1f;
			Team team = GameManager.instance.teamProxy.getDataById (teamId);
			// The formation order comes as an array of lists; the first two are joined, so lists
			// of 11 and 7 give one list of 18 with the first group leading.
			List<Player>[] playersOrdered = GameManager.instance.playerProxy.getPlayersByFormationOrder(team.id);
			List<Player> playersInOrder = playersOrdered[0].Concat(playersOrdered[1]).ToList();

			view.playersPage.updatePage (playersInOrder);
			// The overview page receives the user's own team alongside the shown one.
			view.overviewPage.updatePage (GameManager.instance.teamProxy.myCurrentTeam,team);
			view.fixturePage.updatePage (GameManager.instance.fixtureProxy.getFixturesByTeamId (team.id).Values.ToList (), team);
			
		}

		private void closeHandler(){
			GameManager.instance.popupManager.removePopupById (id);
		}
		private void fixtureBtnHandler(){
			GameManager.instance.popupManager.removePopupById (id);

		}

		#region IPopupViewController implementation

		int IPopupViewController.getId ()
		{
			return getId();
		}

		void IPopupViewController.setId (int id)
		{
			setId(id);
		}

		string IPopupViewController.getCustomId ()
		{
			return getCustomId();
		}

		void IPopupViewController.setCustomId (string customId)
		{
			setCustomId(customId);
		}

		#endregion
	}
}
