/*
 * Fills one team's summary card: names, nationality flag, logo, manager photo, stars, recent
 * results and stadium thumbnail. The thumbnail loads in a coroutine started on this component, and
 * OnDestroy stops every coroutine so none keeps running after the card is gone.
 */
namespace view.popup.teamdetail
{
    using model.data;
    using model.data.team;
    using UnityEngine;
    using UnityEngine.UI;
    using view.common;

    public class TeamDetailOverviewTeamSummary : MonoBehaviour
    {
        public ProfilePhoto managerPhoto;
        public ClubLogo teamLogo;
        public Text teamNameTxt;
        public Text nationTxt;
        public Text stadTxt;
        public Text managerNameTxt;
        public Text standingTxt;
        public Image nationImg;
        public Image stadImg;
        public OverallQualityAllStars overallStar;
        public MatchHistoryIndicator matchHistory;

        private void OnDestroy()
        {
            base.StopAllCoroutines();
        }

        public void update(Team team)
        {
            this.nationTxt.text = team.clubObj.nationality;
            this.teamNameTxt.text = team.clubObj.name;
            this.managerNameTxt.text = team.clubObj.manager_name;
            this.stadTxt.text = team.clubObj.stadium;
            // The flag sprite changes only when the nationality is cached. Otherwise the image
            // keeps whatever sprite it already had.
            if (CachedImages.flags.ContainsKey(team.clubObj.nationality))
            {
                this.nationImg.sprite = CachedImages.flags[team.clubObj.nationality];
            }
            this.teamLogo.show(team.clubObj.kit);
            this.managerPhoto.loadFromURL(team.clubObj.fb_image_url);
            this.overallStar.show(team.overall, team.quality);
            this.matchHistory.show(team.match_history);
            // The ground data is cast with "as", so data is null if the found entry isn't a
            // StadBuilding; it is passed to the loader as it is.
            model.data.ground.StadBuilding data = GameManager.instance.groundProxy.getDataById(team.clubObj.stadium_id) as model.data.ground.StadBuilding;
            base.StartCoroutine(UIHelper.instance.loadStadThumb(data, this.stadImg, null));
        }
    }
}
