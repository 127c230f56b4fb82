/*
 * Fills the overview tab of the player detail popup with the player's weight, height, age,
 * attribute chart and condition, morale and health bars. init wires the report button, which opens
 * a user report popup for the player's team. updatePage refreshes the data and shows either the
 * three stat buttons or the report button, depending on whether the player's team belongs to the
 * user's club.
 */
using UnityEngine;
using UnityEngine.UI;
using view.common;
using model.data.team;
using controller.popup;

namespace view.popup.playerdetail {
    public class PlayerDetailOverviewPageVP : MonoBehaviour, IViewPresenter {
        public Text weightTxt;
        public Text heightTxt;
        public Text ageTxt;
        public StatBar healthBar;
        public StatBar condBar;
        public StatBar moraleBar;
        public Button healthBtn;
        public Button moraleBtn;
        public Button condBtn;
        public AttributeChart attChart;
        public Button gotoTrainingBtn;
        public Button followBtn;
        public Button reportBtn;
		private Player _player;

        public void init() {
            reportBtn.onClick.AddListener(delegate () {
                // The team id is read from _player at click time, so it follows the player from
                // the latest updatePage call.
                UserReportPopupVC userReport = new UserReportPopupVC();
                userReport.teamId = _player.team_id;
                GameManager.instance.popupManager.show(userReport, true);
            });
        }

		void OnDestroy() {
            healthBtn.onClick.RemoveAllListeners();
            moraleBtn.onClick.RemoveAllListeners();
            condBtn.onClick.RemoveAllListeners();
            gotoTrainingBtn.onClick.RemoveAllListeners();
            followBtn.onClick.RemoveAllListeners();
            reportBtn.onClick.RemoveAllListeners();
		}

		public void updatePage(Player player) {
            _player = player;
			weightTxt.text = _player.weight.ToString();
			heightTxt.text = _player.height.ToString();
			ageTxt.text = _player.age.ToString();
            attChart.usePlayerData (_player);
            condBar.show(_player.condition, StatBarType.Condition);
            moraleBar.show(_player.morale, StatBarType.Morale);
            healthBar.show(_player.health, StatBarType.Health);
            // The state for the user's own player is set first, so a page reused for another
            // player is reset before the ownership check below.
            reportBtn.gameObject.SetActive(false);
            healthBtn.gameObject.SetActive(true);
            moraleBtn.gameObject.SetActive(true);
            condBtn.gameObject.SetActive(true);
            
            // For another club's player the health, morale and condition buttons are hidden.
            if (_player.teamObj.club_id != GameManager.instance.clubProxy.myClub.id) {
                healthBtn.gameObject.SetActive(false);
                moraleBtn.gameObject.SetActive(false);
                condBtn.gameObject.SetActive(false);
                reportBtn.gameObject.SetActive(true);
            }
            
        }

	}
}
