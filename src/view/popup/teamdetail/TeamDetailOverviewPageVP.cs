/*
 * Compares the viewed team with the player's own team side by side and offers a report button for
 * the viewed team. init wires the button once. updatePage then fills both columns, both summaries
 * and both attribute charts. It also stores the other team, which the button reads when clicked.
 */
namespace view.popup.teamdetail
{
    using controller.popup;
    using model.data.team;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using view.common;

    public class TeamDetailOverviewPageVP : MonoBehaviour
    {
        public Text locationTxt;
        public Text ageTxt;
        public Text foundedTxt;
        public Text moneyTxt;
        public Text otherLocationTxt;
        public Text otherAgeTxt;
        public Text otherFoundedTxt;
        public Text otherMoneyTxt;
        public ScrollRect scrollView;
        public TeamDetailOverviewTeamSummary myTeamSum;
        public TeamDetailOverviewTeamSummary otherTeamSum;
        public AttributeChart myAttChart;
        public AttributeChart otherAttChart;
        public Button reportBtn;
        private Team _otherTeam;

        private void OnDestroy()
        {
            this.reportBtn.onClick.RemoveAllListeners();
        }

        public void init()
        {
            // The handler reads _otherTeam when clicked, so it reports the team from the latest
            // updatePage call.
            this.reportBtn.onClick.AddListener(delegate {
                UserReportPopupVC vc = new UserReportPopupVC {
                    teamId = this._otherTeam.id
                };
                GameManager.instance.popupManager.show(vc, true);
            });
        }

        public void updatePage(Team myTeam, Team otherTeam)
        {
            this._otherTeam = otherTeam;
            this.foundedTxt.text = myTeam.clubObj.founded.ToString();
            this.locationTxt.text = myTeam.clubObj.location;
            // Money goes through ToFormatedDigit as a string; the other fields are shown as plain
            // ToString values.
            this.moneyTxt.text = myTeam.clubObj.money.ToString().ToFormatedDigit();
            this.ageTxt.text = myTeam.average_age.ToString();
            this.otherFoundedTxt.text = otherTeam.clubObj.founded.ToString();
            this.otherLocationTxt.text = otherTeam.clubObj.location;
            this.otherMoneyTxt.text = otherTeam.clubObj.money.ToString().ToFormatedDigit();
            this.otherAgeTxt.text = otherTeam.average_age.ToString();
            // Both charts get the same reference value: the larger of the two teams' highest
            // ability. This keeps the two polygons on one scale. For example, highest values of 80
            // and 72 give 80 to both charts.
            float highestVal = Mathf.Max((float) this.getHighestAbility(myTeam), (float) this.getHighestAbility(otherTeam));
            this.myAttChart.relativeValue = highestVal;
            this.otherAttChart.relativeValue = highestVal;
            // relativeValue is set before useTeamData, so the chart has its scale when it receives
            // the data.
            this.myAttChart.useTeamData(myTeam);
            this.otherAttChart.useTeamData(otherTeam);
            Color color = new Color();
            // My team's polygon takes the parsed colour; the other team's is grey, so the two stay
            // apart.
            ColorUtility.TryParseHtmlString("#FFC341A1", out color);
            this.myAttChart.polygon.color = color;
            this.otherAttChart.polygon.color = Color.gray;
            this.myAttChart.gameObject.SetActive(true);
            this.otherAttChart.gameObject.SetActive(true);
            this.myTeamSum.update(myTeam);
            this.otherTeamSum.update(otherTeam);
        }

        /// <summary>
        /// Returns the largest of eight ability values. The scan starts at 0, so a team whose
        /// abilities are all 0 or below gives 0.
        /// </summary>
        private int getHighestAbility(Team team)
        {
            List<int> abilityVals = new List<int> { team.attack, team.dribbling, team.speed, team.physical, team.defense, team.set, team.pass, team.shoot };
            int highest = 0;
            for (int i = 0; i < abilityVals.Count; i++)
            {
                if (abilityVals[i] > highest)
                {
                    highest = abilityVals[i];
                }
            }
            return highest;
        }
    }
}
