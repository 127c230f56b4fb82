using UnityEngine;
using UnityEngine.UI;
using model.data.team;
using model.data.league;

namespace view.cupscreen
{
  public class CupFixtureListItem : MonoBehaviour
  {
    [HideInInspector]
    public Fixture fixture;

    public Text homeScoreTxt;
    public Text visitorScoreTxt;
    public Text homeNameTxt;
    public Text visitorNameTxt;
    public Text monthTxt;
    public Text dayTxt;
    public common.ClubLogo homeLogo;
    public common.ClubLogo visitorLogo;

    private void Awake()
    {
      // Cleared at Awake, so the owner must assign it after Awake and before calling show.
      fixture = null;
    }

    /// <summary>
    /// Shows both clubs' names and kit logos, the scores and the match date.
    /// </summary>
    public void show()
    {
      homeScoreTxt.text = fixture.score_home.ToString();
      visitorScoreTxt.text = fixture.score_visitor.ToString();
      homeNameTxt.text = fixture.homeTeamObj.clubObj.name;
      visitorNameTxt.text = fixture.visitorTeamObj.clubObj.name;

      System.DateTime date = new System.DateTime ();
      // match_time is treated as a Unix timestamp. The month abbreviation, in upper case, is
      // passed to translate.
      date = date.ConvertFromUnixTimestamp(fixture.match_time);
      dayTxt.text = date.Day.ToString();
      monthTxt.text = LocalizationManager.instance.translate(date.ToString("MMM").ToUpper());

      homeLogo.show(fixture.homeTeamObj.clubObj.kit);
      visitorLogo.show(fixture.visitorTeamObj.clubObj.kit);
    }
  }
}
