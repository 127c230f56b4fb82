/*
 * Shows the result of one training run: counts and score from trainingStat, and the player's
 * attribute XP before and after, taken from playerData and training. All four data fields must be
 * set before init is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using view.popup.training;
using model.data.team;
using model.data.training;
using view.common;

namespace view.popup
{
    public class FlickShotReportPopupVP : MonoBehaviour
    {
        [HideInInspector]
        public SpecialTraining training;
        [HideInInspector]
        public SpecialTrainingStat trainingStat;
        [HideInInspector]
        public Player playerData;
        [HideInInspector]
        public Button closeBtn;
        public PopupBack popupBack;

        public TrainingPopupPlayerListItem playerItem;
        public Text actionTxt;
        public Text successTxt;
        public Text successRateTxt;
        public Text scoreTxt;

        private void Awake()
        {
            closeBtn = popupBack.closeBtn;
        }

        public void init()
        {
            // Actions are goals plus wasted shots. For 3 goals and 1 wasted, the rate is 3 / 4 *
            // 100 = 75, shown as "%75". The float cast keeps the division from truncating to 0,
            // and with no actions a dash avoids dividing by zero.
            int action = trainingStat.goal + trainingStat.wasted;
            actionTxt.text = action.ToString();
            successTxt.text = trainingStat.goal.ToString();
            scoreTxt.text = trainingStat.total_score.ToString();
            if (action > 0)
            {
                successRateTxt.text = "%" + Mathf.Round((float)trainingStat.goal / action * 100).ToString();
            }
            else
            {
                successRateTxt.text = "-";
            }

            playerItem.init(playerData, training);

            // Both lists follow the same order of nine attributes, so each old value pairs with
            // the updated value at the same index.
            List<int> oldAttrs = new List<int>()         { playerData.attack_xp,         playerData.defense_xp,          playerData.dribbling_xp,        playerData.pass_xp,         playerData.physical_xp,         playerData.set_xp,      playerData.shoot_xp,        playerData.speed_xp,        playerData.gk_xp };
            List<int> updatedAttrs = new List<int>() { training.attack_xp, training.defense_xp, training.dribbling_xp, training.pass_xp, training.physical_xp, training.set_xp, training.shoot_xp, training.speed_xp, training.gk_xp};
            playerItem.attrList.show(oldAttrs, updatedAttrs, false);
            playerItem.updateConditionBar();
        }

        private void OnDestroy()
        {
            // Clears any listeners that callers attached to the shared close button.
            closeBtn.onClick.RemoveAllListeners();
        }
    }
}
