/*
 * Lets the player schedule a friendly match against a friend's club and offers to heal tired
 * players. init wires the buttons, hides the detail page, subscribes to four Messenger events and
 * asks the server for Facebook friends, and the responses drive the rest. A friends response fills
 * the club list and checks the first formation group for players below the minimum condition,
 * offering a paid boost for them. destroy removes the button listeners and the same four
 * subscriptions, so each AddListener in init needs a partner there.
 */
namespace controller.popup
{
	using System.Collections.Generic;

	using UnityEngine;
	using UnityEngine.Events;
	using SimpleJSON;
	
	using model.data.team;
	using view.popup;
	using view.popup.friendlymatch;

	public class FriendlyMatchPopupVC : BasePopupVC<FriendlyMatchPopupVP>, IPopupViewController
	{
		public FriendlyMatchPopupVC() {
		}

		public void init()
		{	
			createView("FriendlyMatchPopup");
			this.view.closeBtn.onClick.AddListener(
				delegate() {
					GameManager.instance.popupManager.removePopupById(getId());
				}
			);

			this.view.detailPage.scheduleBtn.onClick.AddListener (
				delegate() {
					// Hours and minutes come from two text fields and are summed into minutes, so
					// "2" and "30" give 150. int.Parse throws on empty or non-numeric text, and
					// then no request is sent.
					int mins = (int.Parse (this.view.detailPage.hourstTxt.text) * 60 + int.Parse (this.view.detailPage.minsTxt.text));
					GameManager.instance.serverConnector.friendlyMatchReq (this.view.detailPage.clubData.id, mins);
				}
			);

			this.view.inviteBtn.onClick.AddListener (
				delegate() {
					GameManager.instance.facebook.appInvite ();
				}
			);

			// The list page shows first, and the detail page holding the schedule button stays
			// hidden until the view opens it.
			this.view.detailPage.gameObject.SetActive (false);
			
			Messenger.AddListener<JSONClass>("get_facebook_friends", onFacebookFriendsHandler);
			Messenger.AddListener<JSONClass>("friendly_match", onFriendlyMatchHandler);
			Messenger.AddListener<JSONClass>("login_facebook", onLoginFacebookHandler);
			Messenger.AddListener<JSONClass>("eventrequestfailed", onRequestFailedHandler);

			// Sent last, after the subscriptions, so the handlers are in place for its reply or
			// its failure.
			GameManager.instance.serverConnector.getFacebookFriends ();
		}

		public void destroy()	{
			this.view.closeBtn.onClick.RemoveAllListeners();
			this.view.detailPage.scheduleBtn.onClick.RemoveAllListeners ();
			this.view.inviteBtn.onClick.RemoveAllListeners ();

			Messenger.RemoveListener<JSONClass>("get_facebook_friends", onFacebookFriendsHandler);
			Messenger.RemoveListener<JSONClass>("friendly_match", onFriendlyMatchHandler);
			Messenger.RemoveListener<JSONClass>("login_facebook", onLoginFacebookHandler);
			Messenger.RemoveListener<JSONClass>("eventrequestfailed", onRequestFailedHandler);
		}

		public PopupTypes getType()
		{
			return PopupTypes.FRIENDLY_MATCH;
		}
		
		public GameObject getView()
		{
			return this.view.gameObject;
		}

		// EVENT HANDLERS
		private void onFacebookFriendsHandler(JSONClass res) {
			this.view.listPage.updatePage (GameManager.instance.clubProxy.getFriendClubs ());


			Team team = GameManager.instance.teamProxy.myCurrentTeam;
			// Element [0] of the formation-ordered lists is the group checked for condition.
			var unavailablePlayers = getUnavailablePlayers (GameManager.instance.playerProxy.getPlayersByFormationOrder (team.id, team.formation) [0]);

			if (unavailablePlayers.Count > 0) {
				// The price grows linearly with the count: with a per-player price of 5 and three
				// tired players, the boost costs 15.
				int boostPrice = GameManager.instance.settingsProxy.data.price_for_player_boost * unavailablePlayers.Count;

				AlertPopupVC popup = new AlertPopupVC (AlertTypes.YES_NO_DESCRIPTION, "INFO".Translate (), "ALERT_SOME_PLAYERS_NO_COND".Translate (unavailablePlayers.Count.ToString ()), true);
				GameManager.instance.popupManager.show (popup);
				// The listener is added to the alert's view after show, and the list and price it
				// captures are the ones computed here.
				popup.view.yesBtn.onClick.AddListener (
					delegate() {
						// NOT ENOUGH DIAMOND CONTROL
						if (!model.ClubProxy.requirementControl (model.data.Requirement.create (0, 0, 0, 0, boostPrice, 20, 0))) return;

						string itemType = Player.getBoostItemTypeName (PlayerBoostType.Condition);
						// The analytics sink is logged only after the requirement check passes,
						// just before the boost request.
						GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GameAnalyticsSDK.GAResourceFlowType.Sink, itemType + "Boost", boostPrice, "Heal", itemType);

						GameManager.instance.serverConnector.useBoostReq (unavailablePlayers, PlayerBoostType.Condition);
					}
				);
			}
		}

		/// <summary>
		/// Collects the ids, in list order, of every player that isPlayerAvailable rejects; an
		/// empty list yields an empty result.
		/// </summary>
		public List<int> getUnavailablePlayers(List<model.data.team.Player> players) {
			List<int> res = new List<int> ();

			for (int i = 0; i < players.Count; i++) {
				if (isPlayerAvailable (players [i])) continue;
				res.Add (players [i].id);
			}

			return res;
		}

		public bool isPlayerAvailable(model.data.team.Player player) {
			// The check is strict, so a condition exactly equal to player_min_attribute still
			// counts as available.
			if (player.condition < GameManager.instance.settingsProxy.data.player_min_attribute) return false;
			return true;
		}

		private void onFriendlyMatchHandler(JSONClass res) {
			AlertPopupVC alert;
			// On success the popup returns to the list page and reloads the friend clubs; on
			// failure only an alert is shown.
			if (res ["success"].AsBool) {
				alert = new AlertPopupVC (AlertTypes.OK_DESCRIPTION, "FRIENDLY_MATCH", "FRIENDLY_CREATED_SUCCESSFULY", false);

				this.view.showListPage ();
				this.view.listPage.updatePage (GameManager.instance.clubProxy.getFriendClubs ());

			} else {
				alert = new AlertPopupVC (AlertTypes.OK_DESCRIPTION, "FRIENDLY_MATCH", "FRIENDLY_NOT_AVAILABLE_DATE", false);
			}
			GameManager.instance.popupManager.show (alert);
		}

		private void onLoginFacebookHandler(JSONClass res) {
			// A successful Facebook login retries the friends request, and a failed one closes the
			// popup.
			if (res["success"].AsBool) {
				GameManager.instance.serverConnector.getFacebookFriends ();
			} else {
				GameManager.instance.popupManager.removePopupById (getId ());
			}
		}
		
		// Without the friends' clubs there is nothing to list, so a failed friends request closes
		// the popup as a failed Facebook login does.
		private void onRequestFailedHandler(JSONClass res) {
			if (res ["cmd"].Value == "get_facebook_friends") {
				GameManager.instance.popupManager.removePopupById (getId ());
			}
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
