/*
 * One tie in a cup bracket. firstFixture supplies the two teams, their logos and the first-leg
 * score. A final shows only that match: it marks the home side as winner if it scored more, and
 * the visitor otherwise. It also fills the round page's winner panel with the winner's name and
 * logo, which opens the team popup. For a non-final, the second leg's score is shown, and
 * winnerTeamId picks which side gets the winner marker.
 */
using UnityEngine;
using UnityEngine.UI;
using model.data.league;

namespace view.cupscreen
{
  public class CupRoundItem : MonoBehaviour
  {
    [HideInInspector]
    public CupRoundItem nextRound;

    [HideInInspector]
    public Fixture firstFixture;


    [HideInInspector]
    public Fixture secondFixture;

    public Text firstTeamTxt;
    public Text secondTeamTxt;
    public Text homeFirstScoreTxt;
    public Text visitorFirstScoreTxt;
    public Text homeSecondScoreTxt;
    public Text visitorSecondScoreTxt;

    public Image winnerFirstImg;
    public Image winnerSecondImg;
    public Image line1;
    public Image line2;
    public Image line3;

    public common.ClubLogo firstLogo;
    public common.ClubLogo secondLogo;

    [HideInInspector]
    public int colm;

    [HideInInspector]
    public int row;

    /// <summary>
    /// Compared with firstFixture.home; -1 matches no team, so the second side is marked.
    /// </summary>
    [HideInInspector]
    public int winnerTeamId = -1;

    [HideInInspector]
    public bool isFinal;

    public void show()
    {
      // Both markers are reset first, so repeated calls show at most one.
      winnerFirstImg.gameObject.SetActive(false);
      winnerSecondImg.gameObject.SetActive(false);

      if(firstFixture != null)
      {
        // A side below 0 is not drawn, and its name and logo keep their previous content.
        if(firstFixture.home > -1)
        {
          firstTeamTxt.text = firstFixture.homeTeamObj.clubObj.name;
          firstLogo.show(firstFixture.homeTeamObj.clubObj.kit);
        }

        if(firstFixture.visitor > -1)
        {
          secondTeamTxt.text = firstFixture.visitorTeamObj.clubObj.name;
          secondLogo.show(firstFixture.visitorTeamObj.clubObj.kit);
        }

        // Scores are written only when the status is 2; otherwise the score texts keep their
        // content.
        if(firstFixture.status == 2)
        {
          homeFirstScoreTxt.text = firstFixture.score_home.ToString();
          visitorFirstScoreTxt.text = firstFixture.score_visitor.ToString();
        }
      }

      if(isFinal)
      {
        // A final has no second leg, so those scores are blanked.
        homeSecondScoreTxt.text = string.Empty;
        visitorSecondScoreTxt.text = string.Empty; 

        if(firstFixture.status == 2)
        {
          model.data.team.Team winnerTeam;
          // Finds the first CupScreenVP in the scene to reach its round page's winner panel.
          RoundPageVP roundPage = UnityEngine.Object.FindObjectOfType<CupScreenVP>().roundPage;

          // Equal scores fall to the else branch and mark the visitor.
          if(firstFixture.score_home > firstFixture.score_visitor)
          {
            winnerFirstImg.gameObject.SetActive(true);
            winnerTeam = firstFixture.homeTeamObj;
          }
          else
          {
            winnerSecondImg.gameObject.SetActive(true);
            winnerTeam = firstFixture.visitorTeamObj;
          }

          roundPage.winnerPanel.Find("logo").gameObject.SetActive(true);
          roundPage.winnerPanel.Find("winnerNameTxt").GetComponent<Text>().text = winnerTeam.clubObj.name;
          roundPage.winnerPanel.Find("logo").GetComponent<common.ClubLogo>().show(winnerTeam.clubObj.kit);

          // The listener of an earlier show is removed, so a tap opens the popup once.
          roundPage.winnerPanel.Find("logo").GetComponent<Button>().onClick.RemoveAllListeners();
          // The lambda captures winnerTeam, so the popup opens for the team chosen in this call.
          roundPage.winnerPanel.Find("logo").GetComponent<Button>().onClick.AddListener(() => 
          {
            controller.popup.TeamDetailPopupVC popup = new controller.popup.TeamDetailPopupVC();
            popup.teamId = winnerTeam.id;

            GameManager.instance.popupManager.show(popup, false);
          });
        }
      }
      else
      {
        if(secondFixture != null)
        {
          if(secondFixture.status == 2)
          {
            homeSecondScoreTxt.text = secondFixture.score_home.ToString();
            visitorSecondScoreTxt.text = secondFixture.score_visitor.ToString();

            // The first side is marked only when winnerTeamId equals the first fixture's home id.
            if(winnerTeamId == firstFixture.home)
            {
              winnerFirstImg.gameObject.SetActive(true);
            }
            else
            {
              winnerSecondImg.gameObject.SetActive(true);
            }
          }
        }
      }
    }
  }
}
