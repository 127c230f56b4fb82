/*
 * One row in the friendly-match list. show fills the club name, manager, money, photo and logo
 * from the club. If fixture was set beforehand, it shows the match time and hides the schedule
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using view.common;
using model.data;
using model.data.league;

namespace view.popup.friendlymatch
{
    public class FriendlyMatchListItem : MonoBehaviour
    {
        [HideInInspector]
        public Club clubData;

        [HideInInspector]
        public Fixture fixture;

        public ProfilePhoto photoImg;
        public Text nameTxt, clubNameTxt, moneyTxt, timeTxt;

        public ClubLogo logo;

        public Button scheduleBtn;

        public void show(Club clubData)
        {

            this.clubData = clubData;

            clubNameTxt.text = clubData.name;
            nameTxt.text = clubData.manager_name;
            moneyTxt.text = clubData.money.ToString().ToFormatedDigit();
            // fixture must be assigned before show. When it is null, timeTxt and scheduleBtn keep
            // whatever state they already had.
            if (fixture != null)
            {
                timeTxt.text = new System.DateTime().GetDateStr(fixture.match_time)[1];
                scheduleBtn.gameObject.SetActive(false);
            }


            photoImg.loadFromURL(clubData.fb_image_url);

            logo.show(clubData.kit);
        }

        void OnDestroy()
        {
            scheduleBtn.onClick.RemoveAllListeners();
        }
    }

}
