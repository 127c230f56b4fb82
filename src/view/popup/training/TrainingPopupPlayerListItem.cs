/*
 * Shows one player's row in the training popup: the player's current attributes next to the gains
 * from a training, plus a condition bar. init fills the name and number and sets up a 9-column
 * attribute list. showAttrLists builds the paired player and training values, and applyTraining
 * redraws them for a training level. Because applyTraining reuses the lists from showAttrLists,
 * showAttrLists must run first.
 */
namespace view.popup.training
{
    using DG.Tweening;
    using model.data.team;
    using model.data.training;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using view.common;

    public class TrainingPopupPlayerListItem : MonoBehaviour
    {
        public Text numberTxt;
        public Text nameTxt;
        public Transform conditionBar;
        public AttributeList attrList;
        public Button clickAreaBtn;
        [HideInInspector]
        public Player player;
        [HideInInspector]
        public BaseTraining training;
        private List<int> _trainingAttr;
        private List<int> _playerAttrs;

        /// <summary>
        /// Redraws the attributes at the given level and animates the condition bar for the
        /// condition that level costs.
        /// </summary>
        public void applyTraining(int level)
        {
            this.attrList.show(this._playerAttrs, this._trainingAttr, true, level, false);
            this.updateConditionBar(true, level);
        }

        public void init(Player player, BaseTraining training)
        {
            this.player = player;
            this.training = training;
            this.numberTxt.text = player.number.ToString();
            this.nameTxt.text = player.name;
            this.attrList.colmCount = 9;
            this.attrList.colmWidth = 130f;
            this.attrList.init();
        }

        public void showAttrLists(int level)
        {
            // Both lists hold nine values in the same order, from attack to goalkeeping. This way
            // index i of the player list pairs with index i of the training list.
            this._playerAttrs = new List<int> { this.player.attack_xp, this.player.defense_xp, this.player.dribbling_xp, this.player.pass_xp, this.player.physical_xp, this.player.set_xp, this.player.shoot_xp, this.player.speed_xp, this.player.gk_xp };
            this._trainingAttr = new List<int> { this.training.attack_xp, this.training.defense_xp, this.training.dribbling_xp, this.training.pass_xp, this.training.physical_xp, this.training.set_xp, this.training.shoot_xp, this.training.speed_xp, this.training.gk_xp };
            this.attrList.show(this._playerAttrs, this._trainingAttr, false, level, true);
        }

        public void updateConditionBar(bool apply = false, int level = 1)
        {
            // Condition after training is the current condition minus the training's required
            // condition times level, clamped to 0 to 100 and turned into a fraction. For example,
            // condition 80, requirement 15 and level 2 give 50, so the fill is 0.5.
            float nextCondition = Mathf.Clamp((this.player.condition - (this.training.require.condition * level)), 0, 100) / 100f;
            Image currFill = this.conditionBar.Find("currConditionFill").GetComponent<Image>();
            Image nextFill = this.conditionBar.Find("nextConditionFill").GetComponent<Image>();
            // Each fill is scaled on X over one second with DOTween. The next fill is coloured by
            // its percentage, and the current fill shows the condition before training.
            nextFill.transform.DOScaleX(nextCondition, 1f);
            nextFill.updateValueColor((int) (nextCondition * 100f));
            currFill.transform.DOScaleX(this.player.condition / 100f, 1f);
        }
    }
}
