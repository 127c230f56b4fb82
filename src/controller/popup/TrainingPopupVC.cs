/*
 * Runs the training popup for a list of players and one training. Once the view is ready it looks
 * up the training by id and subscribes to the "apply_training" and "use_boost" server replies. It
 * wires the close and start buttons, then fills the view. Start sends the training directly only
 * when every player is available; otherwise a yes/no alert offers a condition boost or training
 * without the unfit players. A boost reply shows an OK alert that brings this popup back, and
 * destroy drops both subscriptions.
 */
using GameAnalyticsSDK;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using view.popup;
using view.popup.training;
using model;
using model.data;
using model.data.team;
using model.data.training;

namespace controller.popup
{

    public class TrainingPopupVC : BasePopupVC<TrainingPopupVP>, IPopupViewController
    {
        /// <summary>
        /// Must be set before the view is ready, because it is handed to the view and its Count
        /// decides whether every player can train.
        /// </summary>
        public List<Player> players;
        public int trainingId;

        public void init()
        {
            createView("TrainingPopup", true);
        }

        override internal void viewReady()
        {
            base.viewReady();

            // The as cast gives null when the data is not an AbilityTraining, and that null
            // reaches view.init.
            AbilityTraining training = GameManager.instance.trainingProxy.getDataById(trainingId) as AbilityTraining;

            // destroy removes these same two handlers.
            Messenger.AddListener<JSONClass>("apply_training", onApplyTrainingResponse);
            Messenger.AddListener<JSONClass>("use_boost", onUseBoostResponse);

            this.view.closeBtn.onClick.AddListener(() => {
                GameManager.instance.popupManager.removePopupById(getId());
            });
            this.view.startBtn.onClick.AddListener(() => {
                int boostPrice = GameManager.instance.settingsProxy.data.price_for_player_boost;
                // These values are read at click time, and the alert handlers below use these
                // captured copies.
                int level = (int)this.view.levelSlider.value;
                List<int> availablePlayerIds = this.view.getAvailablePlayers();
                List<int> unavailablePlayerIds = this.view.getUnavailablePlayers();

                // With 5 players and 5 available the request goes straight out; with 3 of 5
                // available the alert reports 2 unfit players.
                if (availablePlayerIds.Count == players.Count)
                {
                    GameManager.instance.serverConnector.applyTraining(availablePlayerIds, trainingId, level);
                } else
                {
                    AlertPopupVC alert = new AlertPopupVC(AlertTypes.YES_NO_DESCRIPTION, "INFO".Translate(), "ALERT_SOME_PLAYERS_NO_COND".Translate(unavailablePlayerIds.Count.ToString()), true);
                    GameManager.instance.popupManager.show(alert, false);
                    // Yes boosts every unfit player for club condition; training is not sent here, so the
                    // player starts it again after the boost reply.
                    alert.view.yesBtn.onClick.AddListener(() =>
                    {
                        //boost them
                        if (unavailablePlayerIds.Count > 0)
                        {
                            //check price
                            if (!ClubProxy.requirementControl(Requirement.create(condition: unavailablePlayerIds.Count * boostPrice)))
                                return;

                            string itemTypeName = Player.getBoostItemTypeName(PlayerBoostType.Condition);
                            // The analytics sink event is logged before the boost request is sent.
                            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, itemTypeName + "Boost", unavailablePlayerIds.Count * boostPrice, "Heal", itemTypeName);

                            GameManager.instance.serverConnector.useBoostReq(unavailablePlayerIds, PlayerBoostType.Condition);
                        } else
                        {
                            // When no player is listed as unfit, Yes simply sends the training for
                            // the available ones.
                            GameManager.instance.serverConnector.applyTraining(availablePlayerIds, trainingId, level);
                        }
                    });
                    alert.view.noBtn.onClick.AddListener(() =>
                    {
                        // No trains only the available players; with none available, no request is
                        // made.
                        if (availablePlayerIds.Count > 0)
                        {
                            GameManager.instance.serverConnector.applyTraining(availablePlayerIds, trainingId, level);
                        }
                    });
                }

            });

            this.view.init(players, training);
        }

        public void destroy()
        {
            Messenger.RemoveListener<JSONClass>("apply_training", onApplyTrainingResponse);
            Messenger.RemoveListener<JSONClass>("use_boost", onUseBoostResponse);
        }

        public PopupTypes getType()
        {
            return PopupTypes.TRAINING;
        }

        public GameObject getView()
        {
            return this.view.gameObject;
        }

        private void onApplyTrainingResponse(JSONClass res)
        {
            // Any apply_training reply counts as completion; its content is not read.
            this.view.trainingComplete();
        }

        private void onUseBoostResponse(JSONClass res)
        {
            AlertPopupVC alert = new AlertPopupVC(AlertTypes.OK_DESCRIPTION, "INFO", "TRAINING_COND_BOOST_USED", false);
            GameManager.instance.popupManager.show(alert, false);
            alert.view.okBtn.onClick.AddListener(() =>
            {
                // Showing the popup again lets the player press start once more now that the
                // boosted players have condition.
                GameManager.instance.popupManager.show(this, true);
            });
        }


        /// <summary>
        /// These explicit interface members only forward to the base class's id methods.
        /// </summary>
        int IPopupViewController.getId()
        {
            return getId();
        }

        void IPopupViewController.setId(int id)
        {
            setId(id);
        }

        string IPopupViewController.getCustomId()
        {
            return getCustomId();
        }

        void IPopupViewController.setCustomId(string customId)
        {
            setCustomId(customId);
        }
    }
}
