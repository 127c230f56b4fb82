/*
 * Drives the popup that shows one player's details and lets the user follow, edit, train, boost,
 * renew, auction, sell to an agent, make and handle offers, and bid on that player. viewReady
 * subscribes to server reply messages. It then either renders at once, when the player is cached
 * and belongs to the user's club, or hides the view and requests the details. Each reply goes
 * through onServerResponse to updateView. The first updateView call runs create once to read
 * prices, wire the buttons and show the view; later calls only re-read the player and refresh the
 * pages.
 */
namespace controller.popup
{
	using model;
	using model.data;
	using model.data.team;
	using UnityEngine;
	using UnityEngine.UI;
	using SimpleJSON;
	using view.popover;

	public class PlayerDetailPopupVC : BasePopupVC<view.popup.playerdetail.PlayerDetailPopupVP>, IPopupViewController
	{
		public delegate void FnCreated ();

		/// <summary>
		/// viewReady, create and updateView all look the player up by this id, so it must be set
		/// before viewReady runs.
		/// </summary>
		public int playerId;
		/// <summary>
		/// Only "auction" and "makeoffer" change the page shown first; any other value, null
		/// included, leaves the view's default.
		/// </summary>
		public string welcomePageName;
		/// <summary>
		/// Invoked once, on the first updateView, before the view is made visible.
		/// </summary>
		public FnCreated fnCreated;

		private int _bidPrice;
		private int _makeOfferPrice;
		/// <summary>
		/// Set by the first create call so the buttons are wired only once, however many replies
		/// arrive.
		/// </summary>
		private bool _created;
		/// <summary>
		/// Re-read from the player proxy on each updateView, so the button handlers act on the
		/// latest data.
		/// </summary>
		private Player _player;

		public PlayerDetailPopupVC ()
		{

		}

		public void init ()
		{
			createView ("PlayerDetailPopup", true);	// xml name
		}

		internal override void viewReady ()
		{
			base.viewReady ();

			// All ten action replies share onServerResponse, which re-renders from the proxies
			// rather than from the reply body.
			Messenger.AddListener<JSONClass> ("get_player_details", onServerResponse);
			Messenger.AddListener<JSONClass> ("change_player_info", onServerResponse);
			Messenger.AddListener<JSONClass> ("extend_contract", onServerResponse);
			Messenger.AddListener<JSONClass> ("use_boost", onServerResponse);
			Messenger.AddListener<JSONClass> ("make_offer", onServerResponse);
			Messenger.AddListener<JSONClass> ("accept_offer", onServerResponse);
			Messenger.AddListener<JSONClass> ("delete_offer", onServerResponse);
			Messenger.AddListener<JSONClass> ("send_to_auction", onServerResponse);
			Messenger.AddListener<JSONClass> ("bid_to_auction", onServerResponse);
			Messenger.AddListener<JSONClass> ("follow_player", onServerResponse);
			// Any failed request closes the popup until the first successful reply removes this
			// listener.
			Messenger.AddListener<JSONClass> ("eventrequestfailed", onServerReqFailed);
			Messenger.AddListener<JSONClass>("sell_to_agent", onSellAgentResponse);

			Player tmpPlayer = GameManager.instance.playerProxy.getDataById (playerId); 
			//if player is in my team data, do not make request
			if (tmpPlayer != null && tmpPlayer.team_id != -1 && tmpPlayer.teamObj.clubObj.id == GameManager.instance.clubProxy.myClub.id) {
				updateView ();
			} else {
				// Stays hidden until create sets the alpha back to 1 once the details arrive.
				view.GetComponent<CanvasGroup> ().alpha = 0f;
				GameManager.instance.serverConnector.getPlayerDetailsReq (playerId);
			}
		}
		private void create(){
			// Returns early on every call after the first; fnCreated fires before _created is set.
			if (_created) {
				return;		//wait until update view

			}
			if (fnCreated != null) {
				fnCreated ();
			}
			_created = true;

			view.GetComponent<CanvasGroup> ().alpha = 1f;
			_player = GameManager.instance.playerProxy.getDataById (playerId); 
			_bidPrice = GameManager.instance.settingsProxy.data.price_for_auction_bid;
			view.auctionPage.bidBtn.GetComponent<view.common.SimpleBtn> ().updateIconText (_bidPrice.ToString ());

			// Scout players use the player's own price and a BUY label; others use
			// price_for_make_offer from settings and a SUBMIT label.
			if (GameManager.instance.transferProxy.transfer.scout_players.FindIndex (itemId => itemId == _player.id) > -1) {
				view.isScoutPlayer = true;	//shows buy button instead of store button
				_makeOfferPrice = _player.price;
				view.makeOfferPage.updateOfferBtn.GetComponent<view.common.SimpleBtn> ().updateButtonText ("BUY");
			} else {
				view.isScoutPlayer = false;
				_makeOfferPrice = GameManager.instance.settingsProxy.data.price_for_make_offer;
				view.makeOfferPage.updateOfferBtn.GetComponent<view.common.SimpleBtn> ().updateButtonText ("SUBMIT");
			}

			view.makeOfferPage.updateOfferBtn.GetComponent<view.common.SimpleBtn> ().updateIconText (_makeOfferPrice.ToString ());


			// Sends the inverse of the current follow state, so one button both follows and
			// unfollows.
			view.overviewPage.followBtn.onClick.AddListener (() => {
				GameManager.instance.serverConnector.followPlayerReq (_player.id, !view.isFollowing);
			});

			view.editBtn.onClick.AddListener (() => {
				showEditPopup ();
			});

			view.overviewPage.gotoTrainingBtn.onClick.AddListener (() => {
				GameManager.instance.viewManager.changeView(ViewType.Training, false, playerId.ToString ());
				GameManager.instance.popupManager.removePopupById (getId ());
			});

			view.init();	//init after inits

			view.closeBtn.onClick.AddListener (() => {
				GameManager.instance.popupManager.removePopupById (id);
			});

			// The health, morale and condition buttons open the same single-player fix popover,
			// differing only in boost type and anchor position.
			view.overviewPage.healthBtn.onClick.AddListener (() => {
				//show fix popup
				var fixpop = (view.popover.TrainingFixPopover)global::view.popover.BasePopover.create(global::view.popover.PopoverType.TRAINING_FIX);
				fixpop.type = PlayerBoostType.Health;
				fixpop.isSingleFix = true;
				fixpop.player = _player;
				fixpop.show(view.overviewPage.healthBtn.transform.position);
			});
			view.overviewPage.moraleBtn.onClick.AddListener (() => {
				//show fix popup
				var fixpop = (view.popover.TrainingFixPopover)global::view.popover.BasePopover.create(global::view.popover.PopoverType.TRAINING_FIX);
				fixpop.type = PlayerBoostType.Morale;
				fixpop.isSingleFix = true;
				fixpop.player = _player;
				fixpop.show(view.overviewPage.moraleBtn.transform.position);
			});
			view.overviewPage.condBtn.onClick.AddListener (() => {
				//show fix popup
				var fixpop = (view.popover.TrainingFixPopover)global::view.popover.BasePopover.create(global::view.popover.PopoverType.TRAINING_FIX);
				fixpop.type = PlayerBoostType.Condition;
				fixpop.isSingleFix = true;
				fixpop.player = _player;
				fixpop.show(view.overviewPage.condBtn.transform.position);
			});

			view.contractPage.contractAcceptBtn.onClick.AddListener (() => {
				// The cost is the wage times the renew ratio, rounded up: wage 333 and ratio 1.5
				// give 499.5, so 500.
				if (ClubProxy.requirementControl (Requirement.create (1, Mathf.CeilToInt (_player.wage * GameManager.instance.settingsProxy.data.player_contract_renew_ratio), 0, 0, 0, 20, 0))) {
					GameManager.instance.serverConnector.extendContractReq (playerId);
				}
			});
			view.contractPage.auctionAcceptBtn.onClick.AddListener (() => {
				if (ClubProxy.requirementControl (Requirement.create (1, 0, 0, 0, 0, 20, 0))) {
					// More contract days must remain than auction_days: with auction_days 3, a
					// player with exactly 3 days left gets the renew alert instead.
					if(this._player.contractRemainTime.Days > GameManager.instance.settingsProxy.data.auction_days)
					GameManager.instance.serverConnector.sendToAuctionReq(this.playerId);
					else
					{
						AlertPopupVC popup = new AlertPopupVC(global::view.popup.AlertTypes.OK_DESCRIPTION,"INFO","ALERT_RENEW_PLAYER_CONTRACT_BEFORE_SELL");
						GameManager.instance.popupManager.show(popup);
					}
				}
			});
			view.contractPage.agentAcceptBtn.onClick.AddListener (() => {
				//check for requirements
				if (ClubProxy.requirementControl (Requirement.create (1, 0, 0, 0, 0, 20, 0))) {

					// The team must have more than 18 players; with exactly 18 the sale is refused
					// with an alert.
					if (this._player.teamObj.playersObjs.Count > 18)
						GameManager.instance.serverConnector.sellToAgentReq (playerId);
					else {
						AlertPopupVC popup = new AlertPopupVC (global::view.popup.AlertTypes.OK_DESCRIPTION, "INFO", "ALERT_PLAYER_COUNT_NOT_ENOUGH_SELL");
						GameManager.instance.popupManager.show (popup);
					}
				}
			});
			// Offer rows report only their id; the accept or delete reply then refreshes this
			// popup through onServerResponse.
			view.seeOffersPage.onOfferAccept += (int offerId) => {
				GameManager.instance.serverConnector.acceptOfferReq(offerId);
			};
			view.seeOffersPage.onOfferDelete += (int offerId) => {
				GameManager.instance.serverConnector.deleteOfferReq(offerId);
			};

			view.makeOfferPage.updateOfferBtn.onClick.AddListener (() => {
				// The amount typed on the page is both checked and sent, alongside the
				// _makeOfferPrice chosen above.
				if (ClubProxy.requirementControl (Requirement.create (_makeOfferPrice, view.makeOfferPage.newOffer, 0, 0, 0, 20, 0))) {
					GameManager.instance.serverConnector.makeOfferReq (playerId, view.makeOfferPage.newOffer);
				}
			});

			view.auctionPage.bidBtn.onClick.AddListener (() => {
				if (ClubProxy.requirementControl (Requirement.create (_bidPrice, view.auctionPage.bidValue, 0, 0, 0, 20, 0))) {
					// Only the player id is sent; bidValue is used just in the requirement check.
					GameManager.instance.serverConnector.bidToAuctionReq (_player.id);
				}
			});
		}


		/// <summary>
		/// Detaches every message listener added in viewReady; of the buttons, only close and edit
		/// are cleared here.
		/// </summary>
		public void destroy ()
		{
			Messenger.RemoveListener<JSONClass> ("get_player_details", onServerResponse);
			Messenger.RemoveListener<JSONClass> ("change_player_info", onServerResponse);
			Messenger.RemoveListener<JSONClass> ("extend_contract", onServerResponse);
			Messenger.RemoveListener<JSONClass> ("use_boost", onServerResponse);
			Messenger.RemoveListener<JSONClass> ("make_offer", onServerResponse);
			Messenger.RemoveListener<JSONClass> ("accept_offer", onServerResponse);
			Messenger.RemoveListener<JSONClass> ("delete_offer", onServerResponse);
			Messenger.RemoveListener<JSONClass> ("send_to_auction", onServerResponse);
			Messenger.RemoveListener<JSONClass> ("bid_to_auction", onServerResponse);
			Messenger.RemoveListener<JSONClass> ("follow_player", onServerResponse);
			Messenger.RemoveListener<JSONClass> ("eventrequestfailed", onServerReqFailed);
			Messenger.RemoveListener<JSONClass> ("sell_to_agent", onSellAgentResponse);
		
			view.closeBtn.onClick.RemoveAllListeners();
			view.editBtn.onClick.RemoveAllListeners();

		}
		public PopupTypes getType(){
			return PopupTypes.PLAYER_DETAIL;
		}
		public GameObject getView(){
			return view.gameObject;
		}

		private void onServerResponse(JSONClass json)
		{
						// Once any reply succeeds, later failed requests leave the popup open.
						Messenger.RemoveListener<JSONClass> ("eventrequestfailed", onServerReqFailed);
			// The view behind the popup is refreshed first, so both show the new state.
			GameManager.instance.viewManager.refreshView (false);
			updateView();
		}
		private void onServerReqFailed(JSONClass json)
		{
		
						GameManager.instance.popupManager.removePopupById (getId ());
		}

		private void onSellAgentResponse(JSONClass json)
		{
			// Ignores the reply body: announces the sale, closes this popup, then refreshes the
			// view behind it.
			AlertPopupVC popup = new AlertPopupVC(global::view.popup.AlertTypes.OK_DESCRIPTION,"INFO","PLAYER_DETAIL_SOLD_AGENT");
			GameManager.instance.popupManager.show(popup);
			GameManager.instance.popupManager.removePopupById(getId());
			GameManager.instance.viewManager.refreshView(false);
		}

		public void updateView()
		{
			// Must come first, because on the first call it wires the pages and makes the view
			// visible.
			create ();

			_player = GameManager.instance.playerProxy.getDataById (playerId); 

			DebugUtil.LogJS (string.Format ("PlayerDetaulPopupVC updateView playerId: {0}  playerTeamId: {1}", _player.id, _player.team_id), DebugTags.CHECK_POINT);
			switch (welcomePageName) {
			case "auction":
				view.welcomePage = view.auctionPage.gameObject;
				break;
			case "makeoffer":
				view.welcomePage = view.makeOfferPage.gameObject;
				break;
			}

			view.update (_player);

			// Tabbed pages refresh only while active in the hierarchy; the overview page is always
			// refreshed.
			if (view.statPage.gameObject.activeInHierarchy) {
				view.statPage.updatePage (_player);
			}
			if (view.contractPage.gameObject.activeInHierarchy) {
				view.contractPage.updatePage (_player);
			}
			if (view.makeOfferPage.gameObject.activeInHierarchy) {
				view.makeOfferPage.updatePage (_player);
			}
			if (view.seeOffersPage.gameObject.activeInHierarchy) {
				view.seeOffersPage.updatePage (_player);
			}
			if (view.auctionPage.gameObject.activeInHierarchy) {
				view.auctionPage.updatePage (_player);
			}
			if (view.rewardPage.gameObject.activeInHierarchy) {
				view.rewardPage.updatePage (_player);
			}

			view.overviewPage.updatePage (_player);
		}


		/****************** show popups **************************/
		private void showEditPopup()
		{
			// A change_player_info message, which this popup listens for, redraws the player here.
			ChangePlayerInfoPopupVC popup = new ChangePlayerInfoPopupVC ();
			popup.playerId = playerId;
			GameManager.instance.popupManager.show(popup);
		}


		#region IPopupViewController implementation

		/// <summary>
		/// The explicit interface members forward to the popup's own id accessors.
		/// </summary>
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
