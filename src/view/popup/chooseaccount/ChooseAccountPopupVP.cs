/*
 * A popup for choosing between two accounts. Awake sets the localized title. updatePage stores
 * both clubs and fills each side's logo, manager, level, money, token and team name. OnDestroy
 * clears the listeners on both select buttons.
 */
using UnityEngine;
using model.data.team;
using model.data;
using view.common;
using UnityEngine.UI;

namespace view.popup.chooseaccount
{
    public class ChooseAccountPopupVP : MonoBehaviour,IViewPresenter
    {
        public Button selectCurrBtn;
        public Button selectOtherBtn;

        public ClubLogo currTeamLogo;
        public ClubLogo otherTeamLogo;

        public Text currManagerTxt;
        public Text currLevelTxt;
        public Text currTokenTxt;
        public Text currMoneyTxt;
        public Text currTeamNameTxt;
        
        public Text otherManagerTxt;
        public Text otherLevelTxt;
        public Text otherTokenTxt;
        public Text otherMoney;
        public Text otherTeamNameTxt;

        public PopupBack popupBack;

        /// <summary>
        /// These hold the last clubs passed to updatePage and stay null until it runs.
        /// </summary>
        [HideInInspector]
        public Club currentClub;
        [HideInInspector]
        public Club otherClub;

        void Awake()
        {
            popupBack.titleTxt.text = "SELECT_ACCOUNT".Translate();
        }
        
        public void updatePage(Club current,Club other) {
            currentClub = current;
            otherClub = other;

            currTeamLogo.show(currentClub.kit);
            otherTeamLogo.show(otherClub.kit);

            // The level is not stored on the club; it is read from each club's team, found with
            // the "standard" key, so both lookups must return a team before the level lines run.
            Team currTeam =    GameManager.instance.teamProxy.getTeamByClubId(currentClub.id, "standard");
            Team otherTeam =   GameManager.instance.teamProxy.getTeamByClubId(otherClub.id, "standard");
            
            currManagerTxt.text = currentClub.manager_name;
            currMoneyTxt.text = currentClub.money.ToString().ToFormatedDigit();
            currLevelTxt.text = currTeam.level.ToString();
            currTeamNameTxt.text = currentClub.name;
			currTokenTxt.text = currentClub.token.ToString().ToFormatedDigit();
            
            otherManagerTxt.text = otherClub.manager_name;
            otherLevelTxt.text = otherTeam.level.ToString();
            otherMoney.text = otherClub.money.ToString().ToFormatedDigit();
            otherTeamNameTxt.text = otherClub.name;
			otherTokenTxt.text = otherClub.token.ToString().ToFormatedDigit();

        }


       void OnDestroy()
        {
			selectCurrBtn.onClick.RemoveAllListeners();
			selectOtherBtn.onClick.RemoveAllListeners();
        }
    }
}
