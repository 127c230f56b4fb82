/*
 * Fills one row of a team's fixture list and decides what its detail button opens. The owner sets
 * fixture and team, then calls show, which rebuilds the click handler and rewrites every label,
 * logo, colour and icon from those two fields. All of this happens on each call, so a row reused
 * for another fixture keeps nothing from the last one. Fixtures with status 2 show their score and
 * open the match history. Other fixtures hide the score, show "VS" and open the team detail of the
 * side that isn't the player's current team.
 */
namespace view.popup.teamdetail
{
    using controller.popup;
    using model.data.league;
    using model.data.team;
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using view.common;

    public class FixtureListItem : MonoBehaviour
    {
        public Image matchTypeImg;
        public Text homeScoreTxt;
        public Text visitorScoreTxt;
        public Text homeNameTxt;
        public Text visitorNameTxt;
        public Text vsTxt;
        public Text timeTxt;
        public Text dayTxt;
        public Button detailBtn;
        [HideInInspector]
        public Fixture fixture;
        [HideInInspector]
        public Team team;
        public Sprite champLeagSpr;
        public Sprite friendlySpr;
        public Sprite cupSpr;
        public ClubLogo homeLogo;
        public ClubLogo visitorLogo;

        public void show()
        {
            // Clearing first keeps one handler per button when the row is shown again for another
            // fixture.
            this.detailBtn.onClick.RemoveAllListeners();
            this.detailBtn.onClick.AddListener(delegate {
                int id;
                if (this.fixture.status == 2)
                {
                    MatchHistoryPopupVC vc = new MatchHistoryPopupVC {
                        matchId = this.fixture.id
                    };
                    GameManager.instance.popupManager.show(vc, true);
                }
                else
                {
                    // Picks the opponent of the player's current team: if the visitor is that
                    // team, home is opened; in every other case the visitor is opened. For
                    // example, home 5 and visitor 9 with my team 9 gives 5, and with my team 5
                    // gives 9.
                    id = this.fixture.home;
                    if (this.fixture.visitor != GameManager.instance.teamProxy.myCurrentTeam.id)
                    {
                        id = this.fixture.visitor;
                    }
                    TeamDetailPopupVC vc = new TeamDetailPopupVC {
                        teamId = id
                    };
                    GameManager.instance.popupManager.show(vc, false);
                }
            });
            this.homeNameTxt.text = this.fixture.homeTeamObj.clubObj.name;
            this.visitorNameTxt.text = this.fixture.visitorTeamObj.clubObj.name;
            this.visitorScoreTxt.text = this.fixture.score_visitor.ToString();
            this.homeScoreTxt.text = this.fixture.score_home.ToString();
            this.homeLogo.show(this.fixture.homeTeamObj.clubObj.kit);
            this.visitorLogo.show(this.fixture.visitorTeamObj.clubObj.kit);
            // The default DateTime serves only as the receiver of the date extension methods; both
            // calls work from the same match_time.
            DateTime epoch = new DateTime();
            string[] dateStrs = epoch.GetDateStr(this.fixture.match_time);
            DateTime matchTime = epoch.ConvertFromUnixTimestamp(this.fixture.match_time);
            this.timeTxt.text = dateStrs[1];
            // Builds the day line from the day number, the short month name and the first part
            // returned by GetDateStr; the second part goes to the time label.
            this.dayTxt.text = matchTime.Day + " " + matchTime.ToShortMonthName() + ", " + dateStrs[0];
            // Both names are reset to white first, so a reused row drops a highlight it had for
            // another fixture.
            this.homeNameTxt.color = Color.white;
            this.visitorNameTxt.color = Color.white;
            Color highlightColor = new Color();
            ColorUtility.TryParseHtmlString("#FFBC2CFF", out highlightColor);
            // Home is checked before visitor, so at most one name gets the highlight colour.
            if (this.fixture.homeTeamObj.clubObj.id == this.team.clubObj.id)
            {
                this.homeNameTxt.color = highlightColor;
            }
            else if (this.fixture.visitorTeamObj.clubObj.id == this.team.clubObj.id)
            {
                this.visitorNameTxt.color = highlightColor;
            }
            // Re-enabled before the switch because the default case may have hidden it for an
            // earlier fixture.
            this.matchTypeImg.gameObject.SetActive(true);
            switch (this.fixture.leagueObj.league_type)
            {
                case "champions":
                    this.matchTypeImg.sprite = this.champLeagSpr;
                    break;

                case "friendly":
                    this.matchTypeImg.sprite = this.friendlySpr;
                    break;

                case "cup":
                    this.matchTypeImg.sprite = this.cupSpr;
                    break;

                default:
                    this.matchTypeImg.gameObject.SetActive(false);
                    break;
            }
            // Scores were written above; for fixtures whose status isn't 2 they are blanked here,
            // so only status-2 fixtures show numbers.
            if (this.fixture.status == 2)
            {
                this.vsTxt.text = "-";
            }
            else
            {
                this.homeScoreTxt.text = string.Empty;
                this.visitorScoreTxt.text = string.Empty;
                this.vsTxt.text = "VS";
            }
        }

        private void OnDestroy()
        {
            // Drops the closure that holds this row, so the button keeps no handler after the row
            // is destroyed.
            this.detailBtn.onClick.RemoveAllListeners();
        }
    }
}
