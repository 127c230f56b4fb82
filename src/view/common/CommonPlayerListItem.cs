/*
 * Shows one player as a list row: name, number, overall stars, positions, card state, and
 * condition, morale and health bars. refresh reads everything from playerData, so that field must
 * be set first; most widget references are null-checked and may be left unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using model.data.team;

namespace view.common {

	public class CommonPlayerListItem : MonoBehaviour {
		
		[HideInInspector]
		public Player playerData;

		public Text nameTxt;
		public Text numberTxt;
		public StatBar conditionSlider;
		public StatBar healthSlider;
		public StatBar mentalSlider;
		public Toggle checkBtn;
		public OverallQualityStar overallStarImg;
		public Image cardImg;
		public PlayerPositionIndicator positionIndicator;

		public Button checkClickAreaBtn;
		public Button healthBtn;
		public Button mentalBtn;
		public Button condBtn;

		public void refresh() {
			nameTxt.text = playerData.name + "";
			numberTxt.text = playerData.number + "";
			overallStarImg.show (playerData.overall, playerData.quality);
			positionIndicator.show (playerData.positions);
			if (checkClickAreaBtn != null && checkBtn != null) {
				// Clearing before adding keeps repeated refresh calls from stacking listeners. Two
				// stacked listeners would flip the check twice and cancel out.
				checkClickAreaBtn.onClick.RemoveAllListeners ();
				checkClickAreaBtn.onClick.AddListener (() => {
					checkBtn.isOn = !checkBtn.isOn;
				});
			}

			if (cardImg != null) {
				cardImg.gameObject.SetActive (true);
				// cardStat 0 hides the card, 1 shows yellow and 2 shows red; other values leave it
				// visible with its previous colour.
				if (playerData.cardStat == 0) {
					cardImg.gameObject.SetActive (false);
				} else if (playerData.cardStat == 1) {
					cardImg.color = Color.yellow;
				} else if (playerData.cardStat == 2) {
					cardImg.color = Color.red;
				}
			}

			if (conditionSlider != null) {
				conditionSlider.show (playerData.condition, StatBarType.Condition);
			}
			if (mentalSlider != null) {
				mentalSlider.show (playerData.morale, StatBarType.Morale);
			}
			if (healthSlider != null) {
				healthSlider.show (playerData.health, StatBarType.Health);
			}
		}

		/// <summary>
		/// Drops listeners on each optional button that is assigned, including the check toggle.
		/// </summary>
		void OnDestroy() {
			if (checkClickAreaBtn != null) {
				checkClickAreaBtn.onClick.RemoveAllListeners ();
			}
			if (healthBtn != null) {
				healthBtn.onClick.RemoveAllListeners ();
			}
			if (mentalBtn != null) {
				mentalBtn.onClick.RemoveAllListeners ();
			}
			if (condBtn != null) {
				condBtn.onClick.RemoveAllListeners ();
			}
			if (checkBtn != null) {
				checkBtn.onValueChanged.RemoveAllListeners ();
			}
		}
	}

}
