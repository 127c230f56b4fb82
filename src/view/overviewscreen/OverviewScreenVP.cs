/*
 * Drives an overview screen that shows the current team's next match, its competition standing and
 * a scrolling bar of its fixtures. After init wires the buttons and makes this class the news
 * bar's item source, updateNextFixtures takes a fixture list and uses its first entry for the
 * match panel and countdown. It then hands the whole list to the news bar, which calls back for
 * the item count and for each item. Clicks on menu buttons and club logos go out through
 * onMenuButtonClicked, while clicks on news items open popups directly.
 */
using System;
using System.Collections.Generic;
using controller.popup;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using view.common;

namespace view.overviewscreen
{
    public class OverviewScreenVP : MonoBehaviour, IViewPresenter, INewsSlideHandler
    {
        public delegate void MenuButtonClickDelegate(Button btn);

        public MenuButtonClickDelegate onMenuButtonClicked;

        public ClubLogo homeLogo;
        public ClubLogo visitorLogo;
        public Image vsImg;
        public Text leagueNameTxt;
        public Text matchDateTxt;

        public Text seasonTxt;

        public Button leagueBtn;
        public Button champBtn;
        public Button cupBtn;
        public Button friendlyBtn;

        public Text homeNameTxt;
        public Text visitorNameTxt;

        public Text champInfoTxt;
        public Text cupInfoTxt;
        public Text leagInfoTxt;

        public Text remainingTimeTxt;

        public Transform noFixtureLeftPanel;
        public Transform fixturePanel;

        public TimerControl remainingTimer;

        public NewsSlideBar newsBar;
        public GameObject newsItemSample;

        //ui logic
        List<model.data.league.Fixture> _nextFixtures = new List<model.data.league.Fixture>();
        List<model.data.league.Fixture> _newsSlideData = new List<model.data.league.Fixture>();

        /// <summary>
        /// Must run before updateNextFixtures. Each button forwards itself to onMenuButtonClicked,
        /// so a listener can tell the buttons apart. The empty-fixture panel starts hidden until
        /// updateNextFixtures decides which panel to show.
        /// </summary>
        public void init()
        {
            leagueBtn.onClick.AddListener(() => { onMenuButtonClicked(leagueBtn); });
            cupBtn.onClick.AddListener(() => { onMenuButtonClicked(cupBtn); });
            champBtn.onClick.AddListener(() => { onMenuButtonClicked(champBtn); });
			friendlyBtn.onClick.AddListener(() => { onMenuButtonClicked(friendlyBtn); });

            homeLogo.GetComponent<Button>().onClick.AddListener(() => { onMenuButtonClicked(homeLogo.GetComponent<Button>()); });
            visitorLogo.GetComponent<Button>().onClick.AddListener(() => { onMenuButtonClicked(visitorLogo.GetComponent<Button>()); });
            noFixtureLeftPanel.gameObject.SetActive(false);

            seasonTxt.text = "LEAGUE".Translate() + " <color=#FFBC2CFF>" + GameManager.instance.leagueProxy.getLeagueByType("standard").level + "</color>";

            // Makes the bar ask this class for item counts and item views through the
            // INewsSlideHandler methods below.
            newsBar.slideDelegate = this;
            newsBar.speed = -0.16f;
        }

        /// <summary>
        /// Drops the outside delegate and every button listener added in init, so the buttons no
        /// longer call into this object after it is gone.
        /// </summary>
        void OnDestroy()
        {
            onMenuButtonClicked = null;
            leagueBtn.onClick.RemoveAllListeners();
            cupBtn.onClick.RemoveAllListeners();
            champBtn.onClick.RemoveAllListeners();
            friendlyBtn.onClick.RemoveAllListeners();
            homeLogo.GetComponent<Button>().onClick.RemoveAllListeners();
            visitorLogo.GetComponent<Button>().onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Can be called again to refresh the screen. Index 0 of the list is treated as the next
        /// match.
        /// </summary>
        public void updateNextFixtures(List<model.data.league.Fixture> nextFixtures)
        {
            var myTeam = GameManager.instance.teamProxy.myCurrentTeam;

			_nextFixtures = nextFixtures;

            //show champions, cup, and league standing
            if (GameManager.instance.leagueProxy.getLeagueByType("champions") != null)
            {
                champInfoTxt.text = "QUALIFIED".Translate();
            }
            else
            {
                champInfoTxt.text = "NOT_QUALIFIED".Translate();
            }

            if (GameManager.instance.leagueProxy.getLeagueByType("cup") != null)
            {
                cupInfoTxt.text = "QUALIFIED".Translate();
            }
            else
            {
                cupInfoTxt.text = "NOT_QUALIFIED".Translate();
            }

            // The suffix is always "th", so a first place shows as "1th place". The place is in the
            // current team's own league, whose type is the team's type ("standard" or "u21").
            leagInfoTxt.text = GameManager.instance.standingProxy.getStandingByTeamId(myTeam.id, myTeam.type).order + "th place";

            // With an empty list the match panel and news bar are hidden, and the empty panel
            // shows the player's own club kit. Any other count takes the second branch.
            if (_nextFixtures.Count == 0)
            {
                DebugUtil.LogJS("No fixtures left for current team");
                fixturePanel.gameObject.SetActive(false);
                newsBar.gameObject.SetActive(false);
                noFixtureLeftPanel.gameObject.SetActive(true);
                noFixtureLeftPanel.Find("homeLogo").GetComponent<ClubLogo>().show(GameManager.instance.clubProxy.myClub.kit);
            }
            else if (_nextFixtures.Count > 0)
            {
                noFixtureLeftPanel.gameObject.SetActive(false);
                fixturePanel.gameObject.SetActive(true);
                newsBar.gameObject.SetActive(true);

                // GetDateStr's first two parts are joined with a space. It is computed twice from
                // the same match_time.
                matchDateTxt.text = System.DateTime.Now.GetDateStr(_nextFixtures[0].match_time)[0] + " " + System.DateTime.Now.GetDateStr(_nextFixtures[0].match_time)[1];
                homeNameTxt.text = _nextFixtures[0].homeTeamObj.clubObj.name;
                visitorNameTxt.text = _nextFixtures[0].visitorTeamObj.clubObj.name;
                homeLogo.show(_nextFixtures[0].homeTeamObj.clubObj.kit);
                visitorLogo.show(_nextFixtures[0].visitorTeamObj.clubObj.kit);

                // A countdown runs only when the match is still ahead of server time. Otherwise
                // the text reads "NOW" and no timer handler is added.
                if (_nextFixtures[0].match_time - GameManager.instance.settingsProxy.serverTime > 0)
                {
                    remainingTimer.startTimer(0, _nextFixtures[0].match_time, GameManager.instance.settingsProxy.serverTime);
                    // Removed first so that repeated calls keep a single handler on the timer.
                    remainingTimer.onTimer -= onRemainingTimer;
                    remainingTimer.onTimer += onRemainingTimer;
                }
                else
                {
                    remainingTimeTxt.text = "NOW".Translate();
                }

                // If league_type matches none of these values, leagueNameTxt keeps whatever text
                // it had before.
                var league = _nextFixtures[0].leagueObj;
                if (league.league_type == "standard")
                {
                    leagueNameTxt.text = "LEAGUE".Translate();
                }
                else if (league.league_type == "champions")
                {
                    leagueNameTxt.text = "CHAMPIONS_L".Translate();
                }
                else if (league.league_type == "cup")
                {
                    leagueNameTxt.text = "CUP".Translate();
                }
                else if (league.league_type == "u21")
                {
                    leagueNameTxt.text = "U-21";
                }
				else if (league.league_type == "friendly")
				{
					leagueNameTxt.text = "FRIENDLY".Translate();
				}

				// The bar reads its items from _newsSlideData, so it is set before showItems asks
				// for them.
				_newsSlideData = _nextFixtures;
				newsBar.showItems();
            }
        }

        /// <summary>
        /// Shows the remaining time as a TimeSpan string, for example 3725 seconds gives
        /// "01:02:05". Once the time reaches zero the text is left as it was.
        /// </summary>
        void onRemainingTimer(TimerControl timer)
        {
            if (timer.remainingTime > 0)
            {
                remainingTimeTxt.text = TimeSpan.FromSeconds(timer.remainingTime).ToString();
            }
        }

        //NewsSlideHandler impl
        public int getNewsSlideItemCount(int slideId)
        {
            // slideId is ignored, because this screen feeds a single list to the bar.
            return _newsSlideData.Count;
        }

        /// <summary>
        /// Builds a new view from newsItemSample, or refills a view the bar passes back for reuse.
        /// The view needs an EventTrigger component and children named "txt" and "circleImg".
        /// </summary>
        public GameObject getNewsSlideItem(int slideId, int index, GameObject item = null)
        {
            if (item == null)
            {
                item = Instantiate(newsItemSample);
            }

			var text = item.transform.FindChild("txt").GetComponent<Text>();

			EventTrigger.Entry buttonClick = new EventTrigger.Entry();
			buttonClick.eventID = EventTriggerType.PointerClick;
			// The handler captures index and looks the fixture up in _newsSlideData when the click
			// happens.
			buttonClick.callback.AddListener((eventData) =>
			{
				// A press that was part of dragging the bar opens no popup.
				if (!newsBar.dragged)
				{
					// Fixtures with status 2 are shown with a score, and clicking them opens that
					// match's history. Other fixtures open the opponent's team details.
					if (_newsSlideData[index].status == 2)
					{
                        var matchHistoryPopupVC = new MatchHistoryPopupVC();
						matchHistoryPopupVC.matchId = _newsSlideData[index].id;
						GameManager.instance.popupManager.show(matchHistoryPopupVC);
					}
					else
					{
						// Starts from the home team and switches to the visitor unless the visitor
						// is the player's team. For example, with home 5 (mine) and visitor 9,
						// team 9 opens. If the player's team is the visitor, home stays.
						var opponentId = _newsSlideData[index].home;
						if (_newsSlideData[index].visitor != GameManager.instance.teamProxy.myCurrentTeam.id)
						{
							opponentId = _newsSlideData[index].visitor;
						}
                        var teamDetailPopupVC = new TeamDetailPopupVC();
						teamDetailPopupVC.teamId = opponentId;
						GameManager.instance.popupManager.show(teamDetailPopupVC);
					}
				}
			});

			// A reused view still holds the trigger from its last fixture, so it is cleared first
			// and keeps only the new click entry.
			item.GetComponent<EventTrigger>().triggers.Clear();
			item.GetComponent<EventTrigger>().triggers.Add(buttonClick);

			Color circleColor;
			if (_newsSlideData[index].status == 2)
			{
				text.text = _newsSlideData[index].homeTeamObj.clubObj.name+ "  " + _newsSlideData[index].score_home + "-" +_newsSlideData[index].score_visitor + "  " + _newsSlideData[index].visitorTeamObj.clubObj.name;

				// The circle colour follows the result from the current team's side.
				switch (getMatchResult(_newsSlideData[index]))
				{
				//lost
				case 0:
					ColorUtility.TryParseHtmlString("#B44344FF", out circleColor);
					break;
					//draw
				case 1:
					ColorUtility.TryParseHtmlString("#D3BB39FF", out circleColor);
					break;
					//won
				default:
					ColorUtility.TryParseHtmlString("#45BB50FF", out circleColor);
					break;
				}
			}
			else
			{
				// A fixture not yet scored gets a plain circle and its date after the team names.
				ColorUtility.TryParseHtmlString("#FFFFFF", out circleColor);
                text.text = _newsSlideData[index].homeTeamObj.clubObj.name + "  vs  " + _newsSlideData[index].visitorTeamObj.clubObj.name;

                var dateStrs = System.DateTime.Now.GetDateStr(_newsSlideData[index].match_time);
                text.text += ", " + dateStrs[0] + " " + dateStrs[1];
            }

            item.transform.FindChild("circleImg").GetComponent<Image>().color = circleColor;

            return item;
		}

		/// <summary>
		/// Returns 2 only when the current team is on the scoring-higher side. An equal score
		/// returns 1 whichever teams played, and everything else returns 0. For example, home as my
		/// team 2-1 gives 2, 1-1 gives 1, and 0-3 gives 0.
		/// </summary>
		private int getMatchResult(model.data.league.Fixture fixture)
		{
			//0 lose 1 draw 2 win
			var myTeam = GameManager.instance.teamProxy.myCurrentTeam;
			if ((fixture.home == myTeam.id && fixture.score_home > fixture.score_visitor) || (fixture.visitor == myTeam.id && fixture.score_visitor > fixture.score_home))
			{
				return 2;
			}
			else if (fixture.score_home == fixture.score_visitor)
			{
				return 1;
			}

			return 0;
		}
    }
}
