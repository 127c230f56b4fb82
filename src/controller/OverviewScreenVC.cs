/*
 * Controller for the main overview screen. It builds the view, fills it with the current team's
 * fixture list, and routes the view's menu buttons to other screens or popups. onSceneReady
 * creates and initialises the view, draws it once, then attaches three handlers, which destroy
 * detaches again, so the two methods must stay paired. updateView is the only redraw path and runs
 * on setup, after a friendly match is created, and when the view's countdown reaches zero. The
 * static tutor methods add tutorial steps that reach the live controller through the view manager.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;
using System;
using SimpleJSON;
using Ionic.Zlib;
using view.overviewscreen;
using view;
using controller.popup;
using UnityEngine.UI;
using model.data.league;

namespace controller
{
public class OverviewScreenVC : BaseViewController<OverviewScreenVP>, IViewController {

    public OverviewScreenVC()
    {
    }

    public void init()
    {
        loadScene(Scenes.Main);
    }

    public override void onSceneReady()
    {
        // createView must run before view.init and updateView, since both work on the view it
        // builds.
        createView("OverviewScreen");
        view.init();
        updateView();
        GameManager.instance.viewManager.header.updatePageIndicator("MAIN_MENU",0,0);
        view.onMenuButtonClicked += onMenuBtnClicked;
        view.remainingTimer.onTimer += onRemainingTimer;
        Messenger.AddListener<JSONClass>("friendly_match", onFriendlyMatchCreated);
    }

    public void destroy()
    {
        view.onMenuButtonClicked -= onMenuBtnClicked;
        view.remainingTimer.onTimer -= onRemainingTimer;
        Messenger.RemoveListener<JSONClass>("friendly_match", onFriendlyMatchCreated);
    }

    public void updateView()
    {
        // The fixture count is fixed at four, and history fills any gap. Example: if only 1
        // upcoming match is found, history grows from 3 to 3 + (4 - 1) = 6, giving 7 entries in
        // total.
        int numOfFixtures = 4;
        int numOfFixturesInHistory = 3;
        model.data.team.Team team = GameManager.instance.teamProxy.myCurrentTeam;
        List<model.data.league.Fixture> nextMatches = GameManager.instance.leagueProxy.findNextMatches(team.id, numOfFixtures);
        List<model.data.league.Fixture> fixturesInHistory = new List<model.data.league.Fixture>();
        // With no upcoming match there is no reference time for history, so the view receives an
        // empty list.
        if (nextMatches.Count > 0) {
            if (nextMatches.Count < numOfFixtures) {
                numOfFixturesInHistory += (numOfFixtures - nextMatches.Count);
            }
            // History is looked up relative to the first returned upcoming match's time and
            // appended after the upcoming entries.
            fixturesInHistory = GameManager.instance.leagueProxy.findFixturesInHistory(team.id, nextMatches[0].match_time, numOfFixturesInHistory);
            nextMatches.AddRange(fixturesInHistory);
        }
        view.updateNextFixtures(nextMatches);
    }

    void onFriendlyMatchCreated(JSONClass result)
    {
        updateView();
    }

    void onRemainingTimer(TimerControl timer) {
        // The refresh fires only on an exact zero, so the list is redrawn when the countdown
        // expires rather than on every timer event.
        if (timer.remainingTime == 0) {
            updateView();
        }
    }

    void onMenuBtnClicked(Button btn)
    {
        if (btn == view.leagueBtn)
        {
            GameManager.instance.viewManager.changeView(ViewType.Standing);
        }
        else if (btn == view.cupBtn)
        {
            GameManager.instance.viewManager.changeView(ViewType.Cup, false, "cup");
        }
        else if (btn == view.champBtn)
        {
            GameManager.instance.viewManager.changeView(ViewType.Cup, false, "champions");
        }
        else if (btn == view.friendlyBtn)
        {
            FriendlyMatchPopupVC popup = new FriendlyMatchPopupVC();
            GameManager.instance.popupManager.show(popup);
        }
        else if (btn.gameObject == view.homeLogo.gameObject || btn.gameObject == view.visitorLogo.gameObject)
        {            
            // The logos re-query the next match instead of reading the view. If there is none, the
            // shown fixture is outdated, so the screen is redrawn and no popup opens.
            List<Fixture> fixtures = GameManager.instance.leagueProxy.findNextMatches(GameManager.instance.teamProxy.myCurrentTeam.id, 1);
            if (fixtures.Count == 0) {
                updateView();
                return;
            }
            Fixture fixture = fixtures[0];
            // Picks the opponent by starting with home and switching to visitor unless the visitor
            // is our team. Example: home 7, visitor 12 and our id 7 gives 12; our id 12 gives 7.
            int teamid = fixture.home;
            if (fixture.visitor != GameManager.instance.teamProxy.myCurrentTeam.id )
            {
                teamid = fixture.visitor;
            }
            TeamDetailPopupVC popup = new TeamDetailPopupVC();
            popup.teamId = teamid;
            GameManager.instance.popupManager.show(popup);
        }
    }

    void tutorHighlightFriendlyMatch() {
    }

    void tutorPromotMatch() {
    }
    
    public static string tutorStepInfo() {
        return "TUTOR_POP_OVERVIEW".Translate();
    }

    public static void tutorAddSteps(Tutor tutor)
    {
        GameManager gm = GameManager.instance;
        ViewManager vm = gm.viewManager;

        Tutor.Step step = tutor.makeChangeViewStep(ViewType.Overview);
        step.desc = "TUTOR_POP_OVERVIEW".Translate();
        step.addSubStep(delegate () {
            tutor.setupPopup("TUTOR_SS01_OVERVIEW".Translate(), MinMax2.zero);
        });
        step.addSubStep(delegate () {
            // Runs later than it is added, so it relies on the preceding change-view step having
            // made the overview the current view.
            OverviewScreenVC vc = vm.getCurrentView() as OverviewScreenVC;
            Button btn = vc.view.friendlyBtn;
            // The popup's callback presses the friendly button, which goes through
            // onMenuBtnClicked and opens the friendly match popup.
            tutor.setupPopup("TUTOR_SS02_OVERVIEW".Translate(), btn.GetComponent<RectTransform>().toViewport(), delegate () {
                btn.onClick.Invoke();
            }, TutorHint.none);
        });

    }
}
}
