/*
 * Controller for the squad screen, which edits formation, set-piece takers and tactics for either
 * the current team or, when isLiveMatch is set, our side of the running match. updateView is the
 * only path that loads data into the three pages. It picks the team, splits players into starters
 * and others, and takes formation, takers, strategy and substitutions from either the team or the
 * live fixture. Edits in the formation or tactic pages call showSaveButton, which puts save and
 * cancel actions in the header, and saving goes through saveFormationCallback to the server.
 * Server responses for boosts and player info trigger a redraw, and everything subscribed in
 * onSceneReady is removed in destroy.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using Ionic.Zlib;
using UnityEngine.UI;
using view.squadscreen;
using System.Linq;
using view.common;
using controller.popup;
using model.data.team;
using model.data.league;

namespace controller
{
public class SquadScreenVC : BaseViewController<SquadScreenVP>, IViewController
{

    public int fixtureId = -1;
    /// <summary>
    /// Read on every updateView and passed to the formation page and the save request, so a value
    /// set before the scene is ready applies from the first draw.
    /// </summary>
    public bool isLiveMatch = false;

    /// <summary>
    /// Team shown by the latest updateView: either the current team or the match's home or visitor
    /// team object.
    /// </summary>
    private model.data.team.Team _team;

    public SquadScreenVC()
    {
    }

    public void init()
    {
        loadScene(Scenes.Main);
        // The header's scroll arrows forward the chosen page index to the page view.
        GameManager.instance.viewManager.header.view.scrollArrowsEnable(0, 3,
        delegate(int at)
        {
            view.pageView.changeCurrentPage(at, false);
        });

    }

    public override void onSceneReady()
    {
        createView("SquadScreen");
        Messenger.AddListener<JSONClass>("use_boost", onServerResponse);
        Messenger.AddListener<JSONClass>("change_player_info", onServerResponse);
		// The pages are initialised before the first updateView fills them.
		view.formationPage.init();
        view.tacticPage.init();
        view.playerListPage.init();

        updateView();

        // Change handlers are attached after the first draw and detached in destroy; the page
        // switch that follows selects page 0.
        view.formationPage.onFormationChanged += onFormationChanged;
        view.tacticPage.onTacticChanged += showSaveButton;
        view.pageView.onPageChanged += onPageChanged;
        view.pageView.changeCurrentPage(0,true);
    }


    public void destroy()
    {
        Messenger.RemoveListener<JSONClass>("use_boost", onServerResponse);
        Messenger.RemoveListener<JSONClass>("change_player_info", onServerResponse);

		view.formationPage.onFormationChanged -= onFormationChanged;
        view.tacticPage.onTacticChanged -= showSaveButton;
        view.pageView.onPageChanged -= onPageChanged;
    }

    private void onFormationChanged()
    {
        showSaveButton();
    }

    public void showSaveButton()
    {   
        // Both outer callbacks are updateView, which rebuilds every page from the stored team or
        // fixture data; saveFormationCallback is the save action.
        GameManager.instance.viewManager.header.showSaveCancelButtons(updateView, "save_formation", saveFormationCallback, updateView);
    }

    private void onServerResponse(JSONClass res)
    {
        updateView();
    }

    private void saveFormationCallback()
    {
        // Collects the filled slots and checks that one of them is on a goalkeeper position. Only
        // then is the request sent; otherwise an alert is shown and nothing is saved.
        bool containGK = false;
        PitchSlot slot;
        List<model.data.team.Formation> formations = new List<model.data.team.Formation>();
        for (int i=0; i<view.formationPage.pitchSlots.Count; i++) {
            slot = view.formationPage.pitchSlots[i].GetComponent<PitchSlot>();
            // A player_id of -1 marks an empty slot, which is neither sent nor checked, so an
            // empty pitch always ends in the goalkeeper alert.
            if (slot.formation.player_id == -1) {
                continue;
            }
            formations.Add(slot.formation);
            // The position table is indexed with slot.pos.x shifted by 2. For example, pos (-2, 0)
            // reads Positions[0, 0].
            if ( PlayerPosition.Positions[(int)slot.pos.x + 2, (int)slot.pos.y] == "GK" )
            {
                containGK = true;
            }
        }
        if (!containGK)
        {
            AlertPopupVC popup = new AlertPopupVC(global::view.popup.AlertTypes.OK_DESCRIPTION, "INFO", "ALERT_NEED_GOAL_KEEPER");
            GameManager.instance.popupManager.show(popup);
        }
        else
        {
            // Takers are read per type from the formation page and sent with the tactic page's
            // strategy and the live-match flag.
            GameManager.instance.serverConnector.saveFormationReq(
                formations,
                view.tacticPage.strategy,
                isLiveMatch,
                view.formationPage.getTakersByType(SquadTakerType.PENALTY),
                view.formationPage.getTakersByType(SquadTakerType.FREEKICK),
                view.formationPage.getTakersByType(SquadTakerType.CORNER)
            );
        }

    }

	public void updateView() {
        // In a live match our team object comes from whichever side of the match carries our team
        // id.
        if (isLiveMatch) {
            if (GameManager.instance.matchProxy.match.home == GameManager.instance.teamProxy.myCurrentTeam.id) {
                _team = GameManager.instance.matchProxy.match.homeTeamObj;
            }
            else {
                _team = GameManager.instance.matchProxy.match.visitorTeamObj;
            }
        }
        else {
            _team = GameManager.instance.teamProxy.myCurrentTeam;
        }

        List<model.data.team.Player>[] first11AndOthers;
        // Element 0 becomes first11Players and element 1 becomes otherPlayers, and allPlayers
        // joins them in that order with the starters first.
        first11AndOthers = GameManager.instance.playerProxy.getPlayersByFormationOrder( _team.id, _team.formation );

        view.formationPage.isLiveMatch = isLiveMatch;
        view.formationPage.team = _team;
        view.formationPage.club = GameManager.instance.clubProxy.myClub;
        view.formationPage.first11Players = first11AndOthers[0].ToList();
        view.formationPage.otherPlayers = first11AndOthers[1].ToList();
        view.formationPage.allPlayers = view.formationPage.first11Players.Concat (view.formationPage.otherPlayers).ToList();

        List<int> arrIdSubstitutedPlayers;
        List<model.data.team.Formation> arrMyFormation;
        List<int> arrIdFreekickPlayers;
        List<int> arrIdPenaltyPlayers;
        List<int> arrIdCornerPlayers;
        model.data.team.Strategy strategy;

        Fixture fixture;
        // Live data is split by side: substitutions come from the match, while formation, takers
        // and strategy come from the fixture found by the match's match_id. The header also
        // switches to a go-back panel.
        if (isLiveMatch) {
            fixture = GameManager.instance.fixtureProxy.getFixtureById( GameManager.instance.matchProxy.match.match_id );
            if (GameManager.instance.matchProxy.match.home == GameManager.instance.teamProxy.myCurrentTeam.id) {
                arrIdSubstitutedPlayers = GameManager.instance.matchProxy.match.home_substitutions;
                arrMyFormation = fixture.home_formation;
                arrIdFreekickPlayers = fixture.home_takers_freekick;
                arrIdPenaltyPlayers = fixture.home_takers_penalty;
                arrIdCornerPlayers = fixture.home_takers_corner;
                strategy = fixture.home_strategy;
            }
            else {
                arrIdSubstitutedPlayers = GameManager.instance.matchProxy.match.visitor_substitutions;
                arrMyFormation = fixture.visitor_formation;
                arrIdFreekickPlayers = fixture.visitor_takers_freekick;
                arrIdPenaltyPlayers = fixture.visitor_takers_penalty;
                arrIdCornerPlayers = fixture.visitor_takers_corner;
                strategy = fixture.visitor_strategy;
            }
            GameManager.instance.viewManager.header.view.changePanels(global::view.header.HeaderLeftPanelTypes.leftGoBackPanel, global::view.header.HeaderRightPanelTypes.rightEmpty);
        }
        else {
            // Outside a match there are no substitutions, so an empty list is passed, and
            // everything else comes from the team itself.
            arrIdSubstitutedPlayers = new List<int>();
            arrMyFormation = _team.formation;
            arrIdFreekickPlayers = _team.takers_freekick;
            arrIdPenaltyPlayers = _team.takers_penalty;
            arrIdCornerPlayers = _team.takers_corner;
            strategy = _team.strategy;
            GameManager.instance.viewManager.header.view.changePanels(global::view.header.HeaderLeftPanelTypes.leftTitlePanel, global::view.header.HeaderRightPanelTypes.rightStatPanel);
        }

        view.formationPage.updatePage( arrIdSubstitutedPlayers.DeepClone(), arrMyFormation.DeepClone(), arrIdFreekickPlayers.DeepClone(), arrIdPenaltyPlayers.DeepClone(), arrIdCornerPlayers.DeepClone() );
        view.tacticPage.updatePage(strategy.DeepClone());
        // The player list page gets allPlayers, which is rebuilt above on every call.
        view.playerListPage.updatePage(view.formationPage.allPlayers);
	}

    private void onPageChanged(int currPage, int totalPage)
    {
        // Page indices map to header titles: 0 is formation, 1 is players and 2 is tactic. Any
        // other index leaves the indicator unchanged.
        switch (currPage)
        {
            case 0:
                GameManager.instance.viewManager.header.updatePageIndicator("SQUAD_FORMATION", currPage, totalPage);
                break;
            case 1:
                GameManager.instance.viewManager.header.updatePageIndicator("SQUAD_PLAYERS", currPage, totalPage); 
                break;
            case 2:
                GameManager.instance.viewManager.header.updatePageIndicator("SQUAD_TACTIC", currPage, totalPage);
                break;
        }
    }
    
    public static string tutorStepInfo() {
        return "TUTOR_POP_SQUAD".Translate();
    }

    public static void tutorAddSteps(Tutor tutor)
    {
        GameManager gm = GameManager.instance;
        ViewManager vm = gm.viewManager;

        // The header step opens the squad screen. Each substep then fetches and casts the current
        // view again, relying on that screen still being shown.
        Tutor.Step step = tutor.makeHeaderMenuButtonStep(ViewType.Squad, vm.header.view.squadBtn, "TUTOR_SS01_SQUAD".Translate(), tutorStepInfo());
        step.addSubStep(delegate () {
            SquadScreenVC vc = vm.getCurrentView() as SquadScreenVC;
            Toggle btn = vc.view.formationPage.subsBtn;
            tutor.setupPopup("TUTOR_SS02_SQUAD".Translate(), btn.GetComponent<RectTransform>().toViewport());
        });
        step.addSubStep(delegate () {
            SquadScreenVC vc = vm.getCurrentView() as SquadScreenVC;
            Transform warningPanel = vc.view.formationPage.warningPanel;
            tutor.setupPopup("TUTOR_SS03_SQUAD".Translate(), warningPanel.GetComponent<RectTransform>().toViewport());
        });
        step.addSubStep(delegate () {
            SquadScreenVC vc = vm.getCurrentView() as SquadScreenVC;
            ItemList list = vc.view.formationPage.playerList;
            tutor.setupPopup("TUTOR_SS03_SQUAD".Translate(), list.GetComponent<RectTransform>().toViewport());
        });
        step.addSubStep(delegate () {
            SquadScreenVC vc = vm.getCurrentView() as SquadScreenVC;
            Toggle btn = vc.view.formationPage.takersBtn;
            // The callback switches the takers toggle on so that the next substep can highlight
            // the takers panel.
            tutor.setupPopup("TUTOR_SS04_SQUAD".Translate(), btn.GetComponent<RectTransform>().toViewport(), delegate () {
                btn.onValueChanged.Invoke(true);
            });
        });
        step.addSubStep(delegate () {
            SquadScreenVC vc = vm.getCurrentView() as SquadScreenVC;
            TakersPanelVP takersPanel = vc.view.formationPage.takersPanel;
            tutor.setupPopup("TUTOR_SS04_SQUAD".Translate(), takersPanel.GetComponent<RectTransform>().toViewport());
        });
        step.addSubStep(delegate () {
            SquadScreenVC vc = vm.getCurrentView() as SquadScreenVC;
            tutor.setupPopup("TUTOR_SS05_SQUAD".Translate(), MinMax2.zero, delegate () {
                // Moves to page 1, the players page according to onPageChanged, where the
                // following substeps point at the sort buttons.
                vc.view.pageView.changeCurrentPage(1, true);
            });
        });
        step.addSubStepOtherButton(tutor, "TUTOR_SS06_SQUAD".Translate(), true, false, delegate() {
            return (vm.getCurrentView() as SquadScreenVC).view.playerListPage.sortOverallBtn;
        });
        step.addSubStepOtherButton(tutor, "TUTOR_SS07_SQUAD".Translate(), true, false, delegate() {
            return (vm.getCurrentView() as SquadScreenVC).view.playerListPage.sortPositionsBtn;
        });
        step.addSubStepOtherButton(tutor, "TUTOR_SS08_SQUAD".Translate(), true, false, delegate() {
            return (vm.getCurrentView() as SquadScreenVC).view.playerListPage.sortHealthBtn;
        });
        step.addSubStepOtherButton(tutor, "TUTOR_SS09_SQUAD".Translate(), true, false, delegate() {
            return (vm.getCurrentView() as SquadScreenVC).view.playerListPage.sortMoraleBtn;
        });
        step.addSubStepOtherButton(tutor, "TUTOR_SS10_SQUAD".Translate(), true, false, delegate() {
            return (vm.getCurrentView() as SquadScreenVC).view.playerListPage.sortCondBtn;
        });
        step.addSubStepOtherButton(tutor, "TUTOR_SS11_SQUAD".Translate(), true, false, delegate() {
            return (vm.getCurrentView() as SquadScreenVC).view.playerListPage.sortNoBtn;
        });
    }
}
}
