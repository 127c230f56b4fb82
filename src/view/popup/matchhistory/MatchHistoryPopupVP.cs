/*
 * Frames the match history popup with both clubs' names and kit logos and keeps the page tabs and
 * the paged view in step.
 */
using UnityEngine;
using UnityEngine.UI;
using model.data.match;
using model.data.team;
using controller.popup;
using DG.Tweening;
using view.common;

namespace view.popup.matchhistory
{
    public class MatchHistoryPopupVP : MonoBehaviour
    {
        public HighlightsPageVP highlightPage;
        public MatchDetailsPageVP detailsPage;
        public MatchStatisticPageVP statisticPage;

      
        public ScrollPaging pageView;
        public MenuToggleGroup menuGroup;
        public Text homeNameTxt;
        public Text visitorNameTxt;
        public ClubLogo homeLogo;
        public ClubLogo visitorLogo;

        public PopupBack popupBack;

        void Awake(){
            // Two-way link: choosing a tab moves the page view, and any reported page change
            // selects the tab with the same index.
            menuGroup.onSelect += onTogglePage;
            pageView.onPageChanged += onChangePage;
        }

        void OnDestroy(){
        }

        public void updatePage(Match match, int myTeamId)
        {
            homeLogo.gameObject.SetActive(true);
            visitorLogo.gameObject.SetActive(true);

            homeNameTxt.text = match.homeTeamObj.clubObj.name;
            visitorNameTxt.text = match.visitorTeamObj.clubObj.name;

            homeLogo.show(match.homeTeamObj.clubObj.kit);
            visitorLogo.show(match.visitorTeamObj.clubObj.kit);
        }


        void onTogglePage(UnityEngine.UI.Toggle togg, int index){
            // Tab index and page index are the same number.
            pageView.changeCurrentPage(index, false);
           
        }
        void onChangePage(int currentPage, int totalPage){
            menuGroup.selectByIndex(currentPage);
        }
    }
}
