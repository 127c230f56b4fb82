/*
 * Drives the training screen: it loads the main scene, builds the TrainingScreen view once the
 * scene is ready, and fills its flick, training, physio and position pages from the player and
 * training proxies. Server messages for quick completion, applied training and boosts all go to
 * one handler, which redraws every page through updateView. The listeners and button handlers
 * added in onSceneReady are the ones destroy removes, so the two have to stay paired. Static
 * helpers add tutorial steps that point first at the flick tab and then at the corner drill's
 * start button.
 */
using System.Collections.Generic;
using System.Linq;
using model;
using model.data.team;
using model.data.training;
using model.data;
using UnityEngine;
using UnityEngine.UI;
using view.trainingscreen;

namespace controller
{
    public class TrainingScreenVC : BaseViewController<TrainingScreenVP>, IViewController
    {
		/// <summary>
		/// Handed to view.init in onSceneReady, so it has to be set before the scene finishes
		/// loading; it stays -1 unless a caller changes it.
		/// </summary>
		public int preSelectedPlayerId = -1;

        #region IViewController implementation

        public void init()
        {
            // Only starts the scene load; view creation and listener setup wait until onSceneReady
            // runs.
            loadScene(Scenes.Main);
        }

        public override void onSceneReady()
        {
            createView("TrainingScreen");

            view.init(preSelectedPlayerId);

            GameManager.instance.viewManager.header.updatePageIndicator("TRAINING", 0, 0);
            // All three messages share onServerResponse, which ignores the payload and redraws the
            // whole screen.
            Messenger.AddListener<SimpleJSON.JSONClass>("quick_complete", onServerResponse);
            Messenger.AddListener<SimpleJSON.JSONClass>("apply_training", onServerResponse);
            Messenger.AddListener<SimpleJSON.JSONClass>("use_boost", onServerResponse);

            // Each start button opens the FlickShot view and passes the drill mode as its number,
            // which ViewManager parses back.
            view.flickPage.cornerPanel.startBtn.onClick.AddListener(()=>
            {
                GameManager.instance.viewManager.changeView(ViewType.FlickShot, false, new[]{ ((int)model.data.training.SpecialTrainingType.Corner).ToString() });
            });

            view.flickPage.freekickPanel.startBtn.onClick.AddListener(()=>
            {
                GameManager.instance.viewManager.changeView(ViewType.FlickShot, false, new[]{ ((int)model.data.training.SpecialTrainingType.Freekick).ToString() });
            });

            view.flickPage.penaltyPanel.startBtn.onClick.AddListener(()=>
            {
                GameManager.instance.viewManager.changeView(ViewType.FlickShot, false, new[]{ ((int)model.data.training.SpecialTrainingType.Penalty).ToString() });
            });

            view.flickPage.passPanel.startBtn.onClick.AddListener(()=>
            {
                GameManager.instance.viewManager.changeView(ViewType.FlickShot, false, new[]{ ((int)model.data.training.SpecialTrainingType.Pass).ToString() });
            });

            // Draws the pages once right away instead of waiting for the first server message.
            updateView();
        }

        /// <summary>
        /// Must mirror onSceneReady; a listener left registered would call updateView again on
        /// later messages after this screen is gone.
        /// </summary>
        public void destroy()
        {
            Messenger.RemoveListener<SimpleJSON.JSONClass>("apply_training", onServerResponse);
            Messenger.RemoveListener<SimpleJSON.JSONClass>("quick_complete", onServerResponse);
            Messenger.RemoveListener<SimpleJSON.JSONClass>("use_boost", onServerResponse);

            view.flickPage.cornerPanel.startBtn.onClick.RemoveAllListeners();
            view.flickPage.freekickPanel.startBtn.onClick.RemoveAllListeners();
            view.flickPage.penaltyPanel.startBtn.onClick.RemoveAllListeners();
            view.flickPage.passPanel.startBtn.onClick.RemoveAllListeners();
        }

        private void onServerResponse(SimpleJSON.JSONClass res)
        {
            updateView();
        }
            
        private void onTrainingQuickComplete(Order order, BaseTraining training)
        {
            GameManager.instance.serverConnector.quickCompleteReq(order.id);
        }

        #endregion
        /// <summary>
        /// The roster shared by three pages is the first two lists from getPlayersByFormationOrder,
        /// joined in that order, so players in any further lists are not shown; reading index 1
        /// requires the proxy to return at least two lists.
        /// </summary>
        public void updateView()
        {
            List<Player>[] formationPlayers = GameManager.instance.playerProxy.getPlayersByFormationOrder(GameManager.instance.teamProxy.myCurrentTeam.id);
            List<Player> myActivePlayers = formationPlayers[0].Concat(formationPlayers[1]).ToList();

            view.flickPage.updatePage();
			// The training page also gets every player ability training the proxy holds, taken
			// from its dictionary values.
			view.trainingPage.updatePage(myActivePlayers, GameManager.instance.trainingProxy.getPlayerAbilityTrainings().Values.ToList());
			view.physioPage.updatePage(myActivePlayers);
			view.positionPage.updatePage(myActivePlayers);
        }
        #region static

        public static string tutorStepInfo()
        {
            return "TUTOR_POP_TRAINING".Translate();
        }

        /// <summary>
        /// Adds one header step that opens the Training view, then two sub steps that run in order
        /// on that screen; both cast the current view to TrainingScreenVC, so they rely on the
        /// header step having switched to it.
        /// </summary>
        public static void tutorAddSteps(Tutor tutor)
        {
            var gm = GameManager.instance;
            var vm = gm.viewManager;

            var step01 = tutor.makeHeaderMenuButtonStep(ViewType.Training, vm.header.view.trainingBtn,
                "TUTOR_SS01_TRAINING".Translate(), tutorStepInfo());
            step01.addSubStep(() =>
            {
                var vc = vm.getCurrentView() as TrainingScreenVC;
                tutor.setupPopup("TUTOR_SS02_TRAINING".Translate(), 
                    vc.view.flickBtn.gameObject.GetComponent<RectTransform>().toViewport(), hint: TutorHint.none);
            });
            step01.addSubStep(() =>
            {
                var vc = vm.getCurrentView() as TrainingScreenVC;
                var btn = vc.view.flickPage.cornerPanel.startBtn;
                // Moves the page view to page 1 before the corner start button's rect is taken for
                // the popup.
                vc.view.pageView.changeCurrentPage(1, true);
                tutor.setupPopup("TUTOR_SS03_TRAINING".Translate(),
                    btn.gameObject.GetComponent<RectTransform>().toViewport(), hint: TutorHint.none);
            });
        }
        #endregion
    }
}
