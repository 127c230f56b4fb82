/*
 * The detail page for scheduling a friendly match against one club. updatePage fills the
 * opponent's info, resets the time picker, draws both teams' attribute charts on a shared scale
 * and loads the stadium thumbnail. The hour and minute texts hold the picker state: each click
 * parses them, checks them against the friendly_match_* settings and writes them back. Back asks
 * FriendlyMatchPopupVP to show its list page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using view.common;
using model.data;
using model.data.ground;
using model.data.team;

namespace view.popup.friendlymatch
{
    public class FriendlyMatchDetailPageVP : MonoBehaviour
    {

        [HideInInspector]
        public Club clubData;

        public ClubLogo logo;

        public Button scheduleBtn,backBtn;      
        public Button hoursUpBtn, hoursDownBtn;
        public Button minsUpBtn, minsDownBtn;

        public ProfilePhoto photoImg;
        public Text nameTxt, clubNameTxt, moneyTxt, hourstTxt, minsTxt;

		public AttributeChart myAttChart,otherAttChart;
		public Image stadImg;

        private Settings _settings;

        void Awake()
        {
          // Settings are cached in Awake so that Start's handlers and updatePage all read the same
          // limits.
          _settings = GameManager.instance.settingsProxy.data;
        }

        void Start()
        {
            backBtn.onClick.AddListener(() =>
            {                
                FindObjectOfType<FriendlyMatchPopupVP>().showListPage();
            });

            hoursUpBtn.onClick.AddListener(() =>
            {
				int hours = int.Parse(hourstTxt.text);
				// Hours go up by one and stop at friendly_match_max_hours.
				if(hours == _settings.friendly_match_max_hours) return;
				hourstTxt.text = (hours + 1).ToString();
            });

            hoursDownBtn.onClick.AddListener(() =>
            {
				int hours   = int.Parse(hourstTxt.text);
				int mins    = int.Parse(minsTxt.text);
				// Hours cannot go below 0, and cannot drop from 1 to 0 while minutes are under one
				// step, so the total stays at least one step. With a step of 15, 1 h 0 min stays
				// put, while 1 h 30 min drops to 0 h 30 min.
				if((hours == 1 && mins < _settings.friendly_match_min_minutes) || hours == 0) return;
				hourstTxt.text = (hours - 1).ToString();
            });

            minsUpBtn.onClick.AddListener(() =>
            {
				int mins = int.Parse(minsTxt.text);
				// Minutes move in steps of friendly_match_min_minutes and top out at 60 minus one
				// step. With a step of 15 they go 0, 15, 30, 45, and 45 stays at 45 because it is
				// not below max_mins.
				int max_mins = 60 - _settings.friendly_match_min_minutes;
				if(mins < max_mins)
				{
                    mins += _settings.friendly_match_min_minutes;
				}

                minsTxt.text = mins.ToString();
            });

            minsDownBtn.onClick.AddListener(() =>
            {
				int hours   = int.Parse(hourstTxt.text);
				int mins    = int.Parse(minsTxt.text);
				// At 0 hours the minutes stop at one step, and they never go below 0. With a step
				// of 15, 0 h 30 goes to 15 and then stays.
				if(hours == 0 && mins == _settings.friendly_match_min_minutes) return;

				if(mins == 0) return;

				mins -= _settings.friendly_match_min_minutes;

				minsTxt.text = mins.ToString();
            });
        }

        void OnDestroy()
        {
            StopAllCoroutines();

            scheduleBtn.onClick.RemoveAllListeners();
            backBtn.onClick.RemoveAllListeners();
           
            hoursUpBtn.onClick.RemoveAllListeners();
            hoursDownBtn.onClick.RemoveAllListeners();
            minsUpBtn.onClick.RemoveAllListeners();
            minsDownBtn.onClick.RemoveAllListeners();
        }
     
        public void updatePage(Club clubData)
        {
            this.clubData = clubData;

            nameTxt.text = clubData.manager_name;
            clubNameTxt.text = clubData.name;
            moneyTxt.text = clubData.money.ToString().ToFormatedDigit();
            hourstTxt.text = "0";
            // The picker resets on every updatePage to 0 hours and one minute step.
            minsTxt.text = _settings.friendly_match_min_minutes.ToString();

            logo.show(clubData.kit);
            photoImg.loadFromURL(clubData.fb_image_url);


			Team otherTeam = GameManager.instance.teamProxy.getTeamByClubId(clubData.id,"standard");
			Team myTeam = GameManager.instance.teamProxy.myCurrentTeam;

			// Both charts get the larger of the two teams' top abilities as relativeValue; for
			// example, highs of 70 and 85 give 85 to both.
			float max = Mathf.Max(getHighestAbility(myTeam),getHighestAbility(otherTeam));

			myAttChart.relativeValue = max;
			otherAttChart.relativeValue = max;
			myAttChart.useTeamData(myTeam);
			otherAttChart.useTeamData(otherTeam);
			otherAttChart.polygon.color = Color.grey;

			Color myColor;
			ColorUtility.TryParseHtmlString("#FFC341A1",out myColor);
			myAttChart.polygon.color = myColor;

			myAttChart.gameObject.SetActive(true);
			otherAttChart.gameObject.SetActive(true);

			StartCoroutine(UIHelper.instance.loadStadThumb(GameManager.instance.groundProxy.getDataById(otherTeam.clubObj.stadium_id),stadImg,null));
        }

		/// <summary>
		/// Returns the largest of the eight stats. Because it starts from 0, a team whose stats are
		/// all zero or negative gives 0.
		/// </summary>
		int getHighestAbility(Team team)
		{
			List<int> abilityVals = new List<int>
			{
				team.attack,
				team.dribbling,
				team.speed,
				team.physical,
				team.defense,
				team.set,
				team.pass,
				team.shoot
			};

			int highest = 0;

			for(int x = 0; x < abilityVals.Count; x++)
			{
				if(abilityVals[x] > highest)
				{
					highest = abilityVals[x];
				}
			}
            return highest;
		}
    }
}
