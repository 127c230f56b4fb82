/*
 * Holds the training screen's UI and keeps it in step with the scene. Awake finds the
 * FlickShotSceneVP, takes over its ball's onBallMove, and links the attitude slider to the ball's
 * rotation indicator on angle changes and on pointer down and up. The scene calls updatePlayerInfo
 * at the end of setupField to fill the player panel and distance, and to show the slider again
 * after onBallMove hid it when a shot started. showServerInfoPanel switches the connection banner
 * between offline and waiting states.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using view.common;
using DG.Tweening;
using model.data.team;
using model.data.training;
using UnityEngine.EventSystems;

namespace view.field
{
    public class FlickShotHUD : MonoBehaviour
    {
        public Button menuBtn;
        public Button backBtn;
        public Button reportBtn;

        public Text distanceTxt;
        public Text speedTxt;
        public Text playerNameTxt;
        public Text condTxt;
        public Text totalAttemptTxt;
        public Text scoreTxt;
        public Text goalTxt;
        public Text outTxt;

        public Image condBar;
        public Image goalBar;
        public Image outBar;

        public view.common.ClubLogo logo;
        public FlickShotSceneVP flickVP;

        public ConfigPanel configPanel;

        public Transform serverInfoPanel;
        public Button connectBtn;
        public Text connStatTxt;

        public FlickAttitudeSlider attitudeSlider;
        

        void Awake()
        {
            flickVP = UnityEngine.Object.FindObjectOfType<FlickShotSceneVP>();
            // Plain assignment replaces any handler already on the delegate. Handlers added later
            // with += are kept.
            flickVP.ball.onBallMove = this.onBallMove;

            attitudeSlider.onChanged += delegate(float newAngle, float oldAngle)
            {
                // The indicator angle is the slider angle divided by -4, so 0–45 degrees maps to 0
                // down to -11.25.
                if (newAngle != oldAngle)
                    flickVP.ball.showRotationIndicator(true, newAngle / -4);
            };

            // pointer down -> rotate indicator
            EventTrigger.Entry pointerDownEntry = new EventTrigger.Entry();
            pointerDownEntry.eventID = EventTriggerType.PointerDown;
            pointerDownEntry.callback.AddListener((eventData) => {
                flickVP.ball.showRotationIndicator(true, attitudeSlider.angle / -4);
            });
            // The slider object must carry an EventTrigger, or GetComponent returns null here.
            attitudeSlider.GetComponent<EventTrigger>().triggers.Add(pointerDownEntry);

            // hide rotation indicator
            EventTrigger.Entry pointerUpEntry = new EventTrigger.Entry();
            pointerUpEntry.eventID = EventTriggerType.PointerUp;
            pointerUpEntry.callback.AddListener((eventData) => {
                flickVP.ball.showRotationIndicator(false, 0);
            });
            attitudeSlider.GetComponent<EventTrigger>().triggers.Add(pointerUpEntry);

            // The initial 26° also fires onChanged. Because the saved angle is still 0, the
            // indicator is shown at -6.5.
            attitudeSlider.updateAngleBar(26f);
        }

        void OnDestroy()
        {
            menuBtn.onClick.RemoveAllListeners();
            backBtn.onClick.RemoveAllListeners();
            connectBtn.onClick.RemoveAllListeners();
        }

        public void updatePlayerInfo()
        {
            Player flickPlayer = flickVP.playerData;
            int gameType = (int)flickVP.currentGameType;
            
            // With no player, as in the scene's Start, only the distance and the slider are
            // updated.
            if (flickPlayer != null)
            {
                // special_training is indexed by the integer value of the current
                // SpecialTrainingType.
                SpecialTrainingStat flickStat = flickPlayer.special_training[gameType];
                playerNameTxt.text = flickPlayer.name;
                // Condition is read as a percentage, so 80 scales the bar to 0.8 over 2 s.
                condBar.transform.DOScaleX(flickPlayer.condition/100f, 2f);
                condTxt.text = "%" + flickPlayer.condition;
                logo.show(flickPlayer.teamObj.clubObj.kit);
                int totalGame = flickStat.goal + flickStat.wasted;
                goalTxt.text = flickStat.goal.ToString();
                outTxt.text = flickStat.wasted.ToString();
                scoreTxt.text = flickStat.total_score.ToString();
                totalAttemptTxt.text = totalGame.ToString();
                // Bars show shares of attempts, so 3 goals and 1 miss give 0.75 and 0.25. With no
                // attempts, both go to 0 instead of dividing by zero.
                if (totalGame > 0)
                {
                    goalBar.transform.DOScaleX(flickStat.goal / (float)totalGame, 0.3f);
                    outBar.transform.DOScaleX(flickStat.wasted / (float)totalGame, 0.3f);
                }
                else
                {
                    goalBar.transform.DOScaleX(0, 0.3f);
                    outBar.transform.DOScaleX(0, 0.3f);
                }
            }
            // Rounded straight-line distance from the ball to the game mode's target.
            distanceTxt.text = Mathf.Round(Vector3.Distance(flickVP.ball.transform.position, flickVP.gameMode.targetPos)) + " m";
            attitudeSlider.gameObject.SetActive(true);
        }

        public void showServerInfoPanel(bool isOnline, bool waitingServer = false)
        {
            serverInfoPanel.gameObject.SetActive(true);
            // The connect button is hidden first and shown again only in the offline case.
            connectBtn.gameObject.SetActive(false);
            if (isOnline)
            {
                // Online and waiting shows the wait text. Online and not waiting hides the whole
                // panel.
                if (waitingServer)
                {
                    connStatTxt.text = ExtensionMethods.Translate("FLICK_SHOT_WAIT_FOR_SERVER");
                }
                else
                {
                    serverInfoPanel.gameObject.SetActive(false);
                }
            }
            else
            {
                connStatTxt.text = ExtensionMethods.Translate("FLICK_SHOT_OFFLINE_PLAY");
                connectBtn.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Runs when the ball is launched. Setting up the next round shows the slider again through
        /// updatePlayerInfo.
        /// </summary>
        private void onBallMove(Vector3 force)
        {
            flickVP.ball.showRotationIndicator(false, 0);
            attitudeSlider.gameObject.SetActive(false);
        }
    }
}
