/*
 * Builds and drives the persistent header bar. init loads the "Header" prefab, hides it, and
 * subscribes to club, match, inbox, view, team and connection events and to several Messenger
 * commands. The viewAlign coroutine then moves the view under the header canvas one frame later.
 * Menu clicks are routed by comparing the clicked Button with each of the view's buttons, and view
 * changes come back through onViewChanged to highlight the matching button. showSaveCancelButtons
 * and hideSaveCancelButtons form a paired mode: while it is open, the listener for the given
 * server command ends the mode and then fires the stored SaveComplete handler.
 */
namespace controller
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections;
	using System.Collections.Generic;
	using DG.Tweening;
	using model;
	using model.data;
	using model.data.team;
	using model.data.match;
	using model.data.inbox;
	using view.header;
	using view.popup;

	public class HeaderVC
	{
		/// <summary>
		/// Set by showSaveCancelButtons and cleared by hideSaveCancelButtons, so a second show
		/// while a session is open is ignored.
		/// </summary>
		public bool isSaveBtnShown = false;
		/// <summary>
		/// Cleared on every hide, so a handler from one save session never fires for the next.
		/// </summary>
		public SaveComplete onSaveComplete;
		public HeaderVP view;
		/// <summary>
		/// Messenger command awaited during a save session, or null when none is open;
		/// hideSaveCancelButtons checks this before removing the listener.
		/// </summary>
		private string _waitUntilServerCMD;


		public HeaderVC()
		{
			
		}


		/// <summary>
		/// Must run before the other members are used, because view is assigned only here and they
		/// all dereference it.
		/// </summary>
		public void init()
		{
			GameObject prefab = Resources.Load<GameObject>("Header");
			view = Object.Instantiate(prefab).GetComponent<HeaderVP>();
			// Starts with alpha 0 and no raycasts, so the header is neither seen nor clickable
			// until hideHeader(false) is called.
			hideHeader(true);
			// HeaderVC is not a MonoBehaviour, so the coroutine is run on GameManager.
			GameManager.instance.StartCoroutine(viewAlign());
			view.onMenuButtonClicked += onMenuBtnClicked;

			GameManager.instance.clubProxy.onDataUpdated += onClubDataUpdate;
			GameManager.instance.matchProxy.onDataUpdated += onMatchDataChanged;
			GameManager.instance.inboxProxy.onDataUpdated += onInboxChanged;
			GameManager.instance.viewManager.onViewChanged += onViewChanged;
			GameManager.instance.teamProxy.onCurrentTeamChanged += onCurrTeamChanged;
			GameManager.instance.serverConnector.onConnStatChanged += onConnStatChanged;

			Messenger.AddListener<SimpleJSON.JSONClass>("sync", obj => view.updateStats());
			// Unlike "sync", a login refreshes the stats only once gameStateReady is true.
			Messenger.AddListener<SimpleJSON.JSONClass>("login", obj => {if (GameManager.instance.gameStateReady) view.updateStats();});
			// The server pushes a new inbox message with its id; the banner shows its title.
			Messenger.AddListener<SimpleJSON.JSONClass>("show_notif", obj => view.notifcationBar.show(obj["message_id"].AsInt));

			// Default layout; hideSaveCancelButtons(false) returns to this same panel pair.
			view.changePanels(HeaderLeftPanelTypes.leftTitlePanel, HeaderRightPanelTypes.rightStatPanel);
			// if user is logged in already and club data is ready
			if (GameManager.instance.clubProxy.myClub != null)
				view.updateStats();
		}


		/// <summary>
		/// After one frame, reparents the header under mainCanvasHeader. SetParent keeps the world
		/// transform by default, so scale and position are reset to fit the new parent. The view's
		/// own init and the collapsed menu run only after this.
		/// </summary>
		IEnumerator viewAlign()
		{
			MonoBehaviour viewObj = view;
			yield return null;
			viewObj.gameObject.transform.SetParent(GameManager.instance.viewManager.mainCanvasHeader);
			viewObj.gameObject.transform.localScale = Vector3.one;
			viewObj.gameObject.transform.localPosition = Vector3.zero;

			view.init();
			view.showMenu(false, true);
		}


		private void onClubDataUpdate(Club club, List<string> changes)
		{
			// Updates arrive for any club; only the player's own club refreshes the stats, and
			// nothing happens before myClub exists.
			if (GameManager.instance.clubProxy.myClub != null && club.id == GameManager.instance.clubProxy.myClub.id)
				view.updateStats();
		}


		/// <summary>
		/// The first matching button wins. Both matchBtn and gotoMatchBtn open the match screen. A
		/// button that matches none of the checks only gets the log line and the click sound.
		/// </summary>
		private void onMenuBtnClicked(Button btn)
		{
			if (btn == null)
				return;

			DebugUtil.LogJS("HeaderVC onMenuBtnClicked btn: " + btn.name, DebugTags.CHECK_POINT);
			SoundManager.PlaySFX("button_click");
			if (btn == view.nextScreenBtn)
			{
				GameManager.instance.viewManager.showNextView();
			}

			else if (btn == view.prevScreenBtn)
			{
				GameManager.instance.viewManager.showPreviousView();
			}

			else if (btn == view.overviewBtn)
			{
				GameManager.instance.viewManager.changeView(ViewType.Overview);
			}

			else if (btn == view.squadBtn)
			{
				GameManager.instance.viewManager.changeView(ViewType.Squad);
			}

			else if (btn == view.matchBtn || btn == view.gotoMatchBtn)
			{
				GameManager.instance.viewManager.changeView(ViewType.Match);
			}

			else if (btn == view.leagueBtn)
			{
				GameManager.instance.viewManager.changeView(ViewType.Standing);
			}

			else if (btn == view.groundBtn)
			{
				GameManager.instance.viewManager.changeView(ViewType.Ground);
			}

			else if (btn == view.trainingBtn)
			{
				GameManager.instance.viewManager.changeView(ViewType.Training);
			}

			else if (btn == view.offlineStatBtn)
			{
				// Retries login only while the socket is down; if the socket is connected but not
				// synced, the button is visible but the click does nothing more.
				if (!GameManager.instance.serverConnector.isSocketConnected)
					GameManager.instance.serverConnector.loginReq();
			}

			else if (btn == view.cupBtn)
			{
				// Cup and champions share ViewType.Cup and differ only by this string, which
				// onViewChanged reads back through CupScreenVC.leagType.
				GameManager.instance.viewManager.changeView(ViewType.Cup, false, "cup");
			}

			else if (btn == view.champBtn)
			{
				GameManager.instance.viewManager.changeView(ViewType.Cup, false, "champions");
			}

			else if (btn == view.standardTeamBtn)
			{
				// The header reacts to the switch in onCurrTeamChanged.
				GameManager.instance.teamProxy.changeCurrentTeam("standard");
			}

			else if (btn == view.u21TeamBtn)
			{
				GameManager.instance.teamProxy.changeCurrentTeam("u21");
			}

			else if (btn == view.staffBtn)
			{
				GameManager.instance.viewManager.changeView(ViewType.Staff);
			}

			else if (btn == view.loginBtn)
			{
				controller.popup.LoginPopupVC loginPop = new controller.popup.LoginPopupVC();
				GameManager.instance.popupManager.show(loginPop);
			}

			else if (btn == view.settingsBtn)
			{
				controller.popup.UserSettingsPopupVC settingsPopup = new controller.popup.UserSettingsPopupVC();
				GameManager.instance.popupManager.show(settingsPopup);
			}

			else if (btn == view.goBackBtn)
			{
				GameManager.instance.viewManager.showPreviousView();
			}

			else if(btn == view.transferBtn)
			{
				GameManager.instance.viewManager.changeView(ViewType.Transfer);
			}

			else if(btn == view.clubBtn)
			{
				GameManager.instance.viewManager.changeView(ViewType.Club);
			}

			else if(btn == view.financeBtn)
			{
				GameManager.instance.viewManager.changeView(ViewType.Finance);
			}

			else if(btn == view.fixtureBtn)
			{
				GameManager.instance.viewManager.changeView(ViewType.Fixture);
			}

			else if(btn == view.tokenBtn)
			{
				controller.popup.StorePopupVC store = new controller.popup.StorePopupVC();
				// Each of the five stat buttons opens the same store popup with a different
				// welcomePage, from 1 to 5, set before show.
				store.welcomePage = 1;
				GameManager.instance.popupManager.show(store);
			}

			else if(btn == view.moneyBtn)
			{
				controller.popup.StorePopupVC store = new controller.popup.StorePopupVC();
				store.welcomePage = 2;
				GameManager.instance.popupManager.show(store);
			}
			else if(btn == view.healthBtn)
			{
				controller.popup.StorePopupVC store = new controller.popup.StorePopupVC();
				store.welcomePage = 3;
				GameManager.instance.popupManager.show(store);
			}
			else if(btn == view.moraleBtn)
			{
				controller.popup.StorePopupVC store = new controller.popup.StorePopupVC();
				store.welcomePage = 4;
				GameManager.instance.popupManager.show(store);
			}
			else if(btn == view.condionBtn)
			{
				controller.popup.StorePopupVC store = new controller.popup.StorePopupVC();
				store.welcomePage = 5;
				GameManager.instance.popupManager.show(store);
			}

			else if(btn == view.inboxBtn)
			{
				controller.popup.InboxPopupVC inbox = new controller.popup.InboxPopupVC();
				GameManager.instance.popupManager.show(inbox);
				// Stores the current server time under the PlayerPrefs key "lastReadTime", then
				// inboxControl updates the inbox button.
				PlayerPrefs.SetInt("lastReadTime", GameManager.instance.settingsProxy.serverTime);
				view.inboxControl();
			}
		}


		/// <summary>
		/// Maps the new screen controller's type to its menu button. A screen with no button leaves
		/// the selection unchanged, and a repeat notice for the same controller returns early.
		/// </summary>
		private void onViewChanged(IViewController newVc, IViewController oldVc)
		{
			if (newVc == oldVc)
				return;

			Button toggleBtn = null;
			if (newVc is OverviewScreenVC)
				toggleBtn = view.overviewBtn;

			else if (newVc is SquadScreenVC)
				toggleBtn = view.squadBtn;

			else if (newVc is MatchScreenVC)
				toggleBtn = view.matchBtn;

			else if (newVc is TrainingScreenVC)
				toggleBtn = view.trainingBtn;

			else if (newVc is StandingScreenVC)
				toggleBtn = view.leagueBtn;

			else if (newVc is GroundSceneVC)
				toggleBtn = view.groundBtn;

			else if (newVc is CupScreenVC)
			{
				// Any CupScreenVC whose leagType is not "cup" highlights the champions button.
				if ((newVc as CupScreenVC).leagType == "cup")
					toggleBtn = view.cupBtn;
				else
					toggleBtn = view.champBtn;
			}

			else if (newVc is StaffScreenVC)
				toggleBtn = view.staffBtn;

			else if (newVc is TransferScreenVC)
				toggleBtn = view.transferBtn;

			else if (newVc is ClubScreenVC)
				toggleBtn = view.clubBtn;

			else if (newVc is FinanceScreenVC)
				toggleBtn = view.financeBtn;

			else if (newVc is FixtureScreenVC)
				toggleBtn = view.fixtureBtn;

			if (toggleBtn != null)
				view.setSelectedMenuBtn(toggleBtn);
		}


		private void onCurrTeamChanged()
		{
			// Refreshes the current view first, then marks the team button; a team type other than
			// "standard" or "u21" leaves the buttons unchanged.
			GameManager.instance.viewManager.refreshView(true);
			Team currTeam = GameManager.instance.teamProxy.myCurrentTeam;
			if (currTeam.type == "standard")
				view.setCurrTeamBtn(view.standardTeamBtn);
			else if (currTeam.type == "u21")
				view.setCurrTeamBtn(view.u21TeamBtn);
		}


		/// <summary>
		/// currPageNumber is zero-based and the arrows are one-based. For example, page 1 of 3 sets
		/// the arrows to page 2 and logs "HEADER page 2 3". The title is upper-cased before
		/// translation, so it is used as a localization key.
		/// </summary>
		public void updatePageIndicator(string title, int currPageNumber, int totalPageCount)
		{
			view.titleTxt.text =  LocalizationManager.instance.translate(title.ToUpper());
			view.pageIndicator.pageCount = totalPageCount;
			view.pageIndicator.page = currPageNumber;

			view.scrollArrows.setPage(true, currPageNumber + 1);

			meow.note($"HEADER page {currPageNumber + 1} {totalPageCount}");
		}


		/// <summary>
		/// Swaps the left panel for save and cancel buttons and waits for waitUntilServerCMD. The
		/// save button does not close the session itself; only that server command or cancel does.
		/// </summary>
		public void showSaveCancelButtons(SaveComplete onSaveCompleteHandler, string waitUntilServerCMD, UnityEngine.Events.UnityAction saveBtnCallback = null, UnityEngine.Events.UnityAction cancelBtnCallback = null, string saveTitle = "SAVE", string cancelTitle = "CANCEL")
		{
			if (isSaveBtnShown)
				return;

			isSaveBtnShown = true;
			view.changePanels(HeaderLeftPanelTypes.leftSavePanel, HeaderRightPanelTypes.rightStatPanel);

			view.saveBtn.GetComponentInChildren<Text>().text = saveTitle.Translate();
			view.cancelBtn.GetComponentInChildren<Text>().text = cancelTitle.Translate();
			// Added before cancelBtnCallback, so cancel first closes the session and restores the
			// previous panels, then runs the caller's callback.
			view.cancelBtn.onClick.AddListener(() => hideSaveCancelButtons(true));
			if (saveBtnCallback != null)
				view.saveBtn.onClick.AddListener(saveBtnCallback);

			if (cancelBtnCallback != null)
				view.cancelBtn.onClick.AddListener(cancelBtnCallback);

			_waitUntilServerCMD = waitUntilServerCMD;
			// The field was cleared on the last hide, so it now holds just this handler.
			onSaveComplete += onSaveCompleteHandler;
			Messenger.AddListener<SimpleJSON.JSONClass>(_waitUntilServerCMD, onServerResponse);
		}


		/// <summary>
		/// Can be called with no session open; the null check skips removing the listener.
		/// </summary>
		public void hideSaveCancelButtons(bool showPrevPanels = false)
		{
			if (_waitUntilServerCMD != null)
				Messenger.RemoveListener<SimpleJSON.JSONClass>(_waitUntilServerCMD, onServerResponse);

			onSaveComplete = null;
			_waitUntilServerCMD = null;
			isSaveBtnShown = false;

			if (showPrevPanels)
				view.showPreviousPanels();

			else
				view.changePanels(HeaderLeftPanelTypes.leftTitlePanel, HeaderRightPanelTypes.rightStatPanel);

			// Also removes the cancel-close lambda and any caller callbacks, so the next show
			// starts with bare buttons.
			view.saveBtn.onClick.RemoveAllListeners();
			view.cancelBtn.onClick.RemoveAllListeners();
		}


		private void onServerResponse(SimpleJSON.JSONClass res)
		{
			// hideSaveCancelButtons clears onSaveComplete, so the handler is kept first.
			SaveComplete saveComplete = onSaveComplete;
			// The handler runs after the session is closed, so it may open a new save session.
			hideSaveCancelButtons(true);

			if (saveComplete != null)
				saveComplete();
		}


		public void onConnStatChanged(bool isSocketConnected, bool isSynced)
		{
			// Hides all three indicators, then shows exactly one; syncStatImg stays hidden in
			// every case. A socket that is connected but not synced still shows the offline
			// button.
			view.offlineStatBtn.gameObject.SetActive(false);
			view.onlineStatImg.gameObject.SetActive(false);
			view.syncStatImg.gameObject.SetActive(false);

			if (isSocketConnected && isSynced)
				view.onlineStatImg.gameObject.SetActive(true);

			else
				view.offlineStatBtn.gameObject.SetActive(true);
		}


		private void onMatchDataChanged(Match data, List<string> changes)
		{
			// Match updates are ignored until the connection is synced.
			if (!GameManager.instance.serverConnector.isSynced)
				return;

			Match match = GameManager.instance.matchProxy.match;
			// Status 1 shows the live bar and plays its show animation only if it was hidden; 0
			// and 2 hide it; -1 leaves it as it was.
			switch (match.status)
			{
				case -1:
					break;
				case 0:
					view.liveMatchBar.gameObject.SetActive(false);
					break;
				case 1:
					if (!view.liveMatchBar.gameObject.activeSelf)
					{
						view.liveMatchBar.gameObject.SetActive(true);
						view.showLiveMatchBar(true);
					}
					break;
				case 2:
					view.liveMatchBar.gameObject.SetActive(false);
					break;
			}

			// activeInHierarchy also checks parents, so the text is set only when the bar is
			// really visible. It reads as home club, score, visitor club, with both names in
			// rich-text color.
			if (view.liveMatchBar.gameObject.activeInHierarchy)
				view.liveMatchBar.GetComponentInChildren<Text>().text = "<color=#FFBC2CFF>" + match.homeTeamObj.clubObj.name + "</color> : " + match.home_score + " - " + match.visitor_score + " : " + "<color=#FFBC2CFF>" + match.visitorTeamObj.clubObj.name + "</color> ";


			if (GameManager.instance.matchProxy.match != null)
				view.scoreTxt.text = GameManager.instance.matchProxy.match.home_score + " - " + GameManager.instance.matchProxy.match.visitor_score;
			else
				view.scoreTxt.text = string.Empty;
		}


		private void onInboxChanged(MessageData data, List<string> changes)
		{
			view.inboxControl();
		}

		/// <summary>
		/// Toggles visibility through the view's CanvasGroup rather than deactivating the
		/// GameObject, so the header stays active but becomes invisible and unclickable.
		/// </summary>
		public void hideHeader(bool hide)
		{
			CanvasGroup cg = view.GetComponent<CanvasGroup>();
			if (hide)
			{
				cg.alpha = 0;
				cg.blocksRaycasts = false;
				cg.interactable = false;	
			}
			else
			{
				cg.alpha = 1;
				cg.blocksRaycasts = true;
				cg.interactable = true;
			}
		}

		/// <summary>
		/// Handler with no arguments, run after the awaited server command arrives.
		/// </summary>
		public delegate void SaveComplete();
	}
}
