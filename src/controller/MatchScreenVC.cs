/*
 * Controls the match screen. init loads the Main scene and links the header scroll arrows to the
 * page view, and onSceneReady builds the view. With no match or a finished one, it shows an alert
 * that returns to Overview and hides the screen. Otherwise it subscribes to match proxy events,
 * wires buttons, initializes the three pages and fills them through updateView. Later updates are
 * applied by change list, but a different match id triggers a full refresh. destroy removes the
 * subscriptions and button listeners.
 */
namespace controller
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections.Generic;
	using model;
	using model.data;
	using model.data.match;
	using view.matchscreen;
	using model.data.league;
	using view.popup;

	public class MatchScreenVC : BaseViewController<MatchScreenVP>, IViewController
	{
		/// <summary>
		/// Match from the last updateView, read by the challenge and squad handlers.
		/// </summary>
		private Match _match;
		/// <summary>
		/// Compared with incoming updates to detect that a different match arrived.
		/// </summary>
		private int _matchId;

		public MatchScreenVC()
		{
		}


		public void init()
		{
			loadScene(Scenes.Main);
			// Arrow clicks pass the page index straight to the page view.
			GameManager.instance.viewManager.header.view.scrollArrowsEnable(0, 3, at => view.pageView.changeCurrentPage(at));
		}


		public override void onSceneReady()
		{
			createView("MatchScreen");

			Messenger.AddListener<SimpleJSON.JSONClass>("flick_shot", showFlickShot);
			Messenger.AddListener<SimpleJSON.JSONClass>("shoot_flick_shot_result", flickShotResultHandler);

			// A match_id of -1 or a status of 2 takes the alert path; the flick-shot listeners
			// above are added on both paths.
			if (GameManager.instance.matchProxy.match.match_id == -1 || GameManager.instance.matchProxy.match.status == 2)
			{
				controller.popup.AlertPopupVC noNextMatch = new controller.popup.AlertPopupVC(AlertTypes.OK_DESCRIPTION, "INFO", "ALERT_NO_MATCH");
				GameManager.instance.popupManager.show(noNextMatch);
				noNextMatch.view.okBtn.onClick.AddListener(() => GameManager.instance.viewManager.changeView(ViewType.Overview));
				noNextMatch.view.closeBtn.gameObject.SetActive(false);

				// Makes the unfilled screen invisible behind the alert. The return skips
				// view.init, the page inits and the match proxy subscriptions.
				view.gameObject.AddComponent<CanvasGroup>();
				view.GetComponent<CanvasGroup>().alpha = 0;
				return;
			}

			GameManager.instance.matchProxy.onDataUpdated += onMatchDataUpdate;
			GameManager.instance.matchProxy.onEventGroupAdded += onNewEventGroupAdded;
			view.pageView.onPageChanged += onPageChanged;
			view.pageView.changeCurrentPage(0, false);
			view.homeChallengeToggle.onValueChanged.AddListener(a => onChallengeChange(view.homeChallengeToggle));
			view.visitorChallengeToggle.onValueChanged.AddListener(a => onChallengeChange(view.visitorChallengeToggle));
			view.changeTacticBtn.onClick.AddListener(() => showSquadScreen());
			view.startMatchBtn.onClick.AddListener(() => startMatch());

			view.init();
			view.highlightPage.init();
			view.detailsPage.init();
			view.statisticPage.init();

			view.flickShot.leftSideBtn.onClick.AddListener(() => flickShotShoot(0));
			view.flickShot.middleSideBtn.onClick.AddListener(() => flickShotShoot(1));
			view.flickShot.rightSideBtn.onClick.AddListener(() => flickShotShoot(2));
			// Kept hidden until a "flick_shot" command shows it.
			view.flickShot.gameObject.SetActive(false);

			updateView();
		}


		public void destroy()
		{
			// Removing a handler that was never added is a no-op in C#, so this also runs cleanly
			// after the alert path.
			GameManager.instance.matchProxy.onDataUpdated -= onMatchDataUpdate;
			GameManager.instance.matchProxy.onEventGroupAdded -= onNewEventGroupAdded;
			Messenger.RemoveListener<SimpleJSON.JSONClass>("flick_shot", showFlickShot);
			Messenger.RemoveListener<SimpleJSON.JSONClass>("shoot_flick_shot_result", flickShotResultHandler);

			view.changeTacticBtn.onClick.RemoveAllListeners();
			view.startMatchBtn.onClick.RemoveAllListeners();
			view.friendlyMatchBtn.onClick.RemoveAllListeners();
			view.homeChallengeToggle.onValueChanged.RemoveAllListeners();
			view.visitorChallengeToggle.onValueChanged.RemoveAllListeners();
			view.flickShot.leftSideBtn.onClick.RemoveAllListeners();
			view.flickShot.middleSideBtn.onClick.RemoveAllListeners();
			view.flickShot.rightSideBtn.onClick.RemoveAllListeners();

		}
		private void startMatch()
		{
			DebugUtil.LogJS("startMatch", DebugTags.CHECK_POINT);
			GameManager.instance.serverConnector.startMatchReq();
		}


		private void onChallengeChange(Toggle btn)
		{
			// Toggle listeners also fire when the value is set from code. If the player's side
			// already has the same challenge flag as the toggle, nothing is sent. For example, if
			// home is the player's team, home_challenge is true and the toggle is on, it returns.
			if ( (_match.homeTeamObj.id == GameManager.instance.teamProxy.myCurrentTeam.id && _match.home_challenge == btn.isOn) ||
				(_match.visitorTeamObj.id == GameManager.instance.teamProxy.myCurrentTeam.id && _match.visitor_challenge == btn.isOn))
				return;

			DebugUtil.LogJS("onChallengeChange", DebugTags.CHECK_POINT);
			GameManager.instance.serverConnector.changeChallenge(btn.isOn);
		}

		private void onStadiumLoaded()
		{
		}


		/// <summary>
		/// Needs a fixture for the match id. Before filling the pages, it aligns the current team
		/// with the fixture's league type, so the team id passed to view.updatePage belongs to that
		/// league.
		/// </summary>
		public void updateView()
		{
			_match = GameManager.instance.matchProxy.match;
			_matchId = _match.match_id;
			Fixture fixture = GameManager.instance.fixtureProxy.getFixtureById(_match.match_id);

			// set team tabsi dogru secildigini garanti et
			if (fixture.leagueObj.league_type == "standard" && GameManager.instance.teamProxy.myCurrentTeam.type != "standard")
				GameManager.instance.teamProxy.changeCurrentTeam("standard");
			else if (fixture.leagueObj.league_type == "u21" && GameManager.instance.teamProxy.myCurrentTeam.type != "u21")
				GameManager.instance.teamProxy.changeCurrentTeam("u21");

			view.updatePage(_match, GameManager.instance.teamProxy.myCurrentTeam.id);
			view.highlightPage.updatePage(_match);
			view.detailsPage.updatePage(_match, fixture);
			view.statisticPage.updatePage(_match);
		}


		private void onMatchDataUpdate(Match match, List<string> changes)
		{
			// match update before match screen update
			if (_matchId != match.match_id)
			{
				GameManager.instance.viewManager.refreshView(true);
				return;
			}

			view.updateViaChanges(changes);
			view.detailsPage.updateViaChanges(changes);
			view.highlightPage.updateViaChanges(changes);
			view.statisticPage.updateViaChanges(changes);
		}


		private void onNewEventGroupAdded(MatchEventGroup eventGroup)
		{
			view.speakerTalk(eventGroup);
			view.highlightPage.addEventGroup(eventGroup);
		}


		private void showSquadScreen()
		{
			// Opens the squad screen with "true" and the current match id as string arguments.
			GameManager.instance.viewManager.changeView(ViewType.Squad, false, "true", _match.match_id.ToString());
		}


		private void onPageChanged(int currPage, int totalPage)
		{
			// Maps the zero-based page index to a header title key; other indexes leave the header
			// unchanged.
			switch (currPage)
			{
				case 0:
					GameManager.instance.viewManager.header.updatePageIndicator("MATCH_HIGHLIGHTS", currPage, totalPage);
					break;
				case 1:
					GameManager.instance.viewManager.header.updatePageIndicator("MATCH_DETAILS", currPage, totalPage);
					break;
				case 2:					
					GameManager.instance.viewManager.header.updatePageIndicator("MATCH_STATISTICS", currPage, totalPage);
					break;
			}
		}

		private void showFlickShot(SimpleJSON.JSONClass res)
		{
			string shooterName = res["type"];
			bool isShooter = res["isShooter"].AsBool;

			// Shows the flick-shot panel whatever the payload holds.
			view.flickShot.gameObject.SetActive(true);
		}

		private void flickShotResultHandler(SimpleJSON.JSONClass res)
		{
			// Shows the result popup only while the flick-shot panel is active and enabled.
			if (!view.flickShot.isActiveAndEnabled)
				return;

			controller.popup.AlertPopupVC alert = new controller.popup.AlertPopupVC(AlertTypes.OK_DESCRIPTION, "Shoot Result", "result: " + res["result"], false);
			GameManager.instance.popupManager.show(alert);
		}
		private void flickShotShoot(int side)
		{
			// Side is 0, 1 or 2 for the left, middle and right buttons; the panel is hidden on any
			// of them.
			view.flickShot.gameObject.SetActive(false);
		}

		public static string tutorStepInfo()
		{
			return "TUTOR_POP_MATCH".Translate();
		}


		/// <summary>
		/// Adds a tutorial step that points at the header match button, plus a sub-step that opens
		/// a follow-up popup.
		/// </summary>
		public static void tutorAddSteps(Tutor tutor)
		{
			GameManager gm = GameManager.instance;
			ViewManager m = gm.viewManager;
			Tutor.Step headerMatchStep = tutor.makeHeaderMenuButtonStep(ViewType.Match, m.header.view.matchBtn, "TUTOR_SS01_MATCH".Translate(), tutorStepInfo());
			headerMatchStep.addSubStep(() =>
			{
				tutor.setupPopup("TUTOR_SS02_MATCH".Translate(), MinMax2.zero);
			});
		}
	}
}
