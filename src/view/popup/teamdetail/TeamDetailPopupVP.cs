/*
 * Holds the team-detail popup's three pages and keeps the tab toggles and the paged view in step.
 * init sets up each page and connects both directions. A toggle turning on asks the pager for its
 * page, and onPageChanged calls changeMenuByPage to switch on the matching toggle. Page numbers
 * are fixed as 0 for overview, 1 for players and 2 for fixtures.
 */
namespace view.popup.teamdetail
{
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using view.common;

    public class TeamDetailPopupVP : MonoBehaviour, IViewPresenter
    {
        [HideInInspector]
        public Button closeBtn;
        public PopupBack popupBack;
        public TeamDetailOverviewPageVP overviewPage;
        public TeamDetailPlayersPageVP playersPage;
        public TeamDetailFixturePageVP fixturePage;
        public ScrollPaging pageView;
        public Toggle overviewBtn;
        public Toggle fixtureBtn;
        public Toggle playersBtn;

        private void Awake()
        {
            // The close button is taken from the popup background in Awake, so it is set before
            // init runs.
            this.closeBtn = this.popupBack.closeBtn;
        }

        /// <summary>
        /// Sets up the pages and joins the tabs and the page view, starting on the overview.
        /// </summary>
        public void init()
        {
            this.overviewPage.init();
            this.playersPage.init();
            this.fixturePage.init();
            this.pageView.onPageChanged += this.changeMenuByPage;
            this.overviewBtn.onValueChanged.AddListener(this.OnOverviewBtnChange);
            this.fixtureBtn.onValueChanged.AddListener(this.OnFixtureBtnChange);
            this.playersBtn.onValueChanged.AddListener(delegate (bool value) {
                if (value)
                {
                    // The players tab maps to page 1, which puts it between overview and fixtures
                    // in the pager.
                    this.pageView.changeCurrentPage(1, false);
                }
            });
            // Opens on the overview page; only this first call passes true, while the tab handlers
            // pass false.
            this.pageView.changeCurrentPage(0, true);
        }

        /// <summary>
        /// Marks the toggle for the shown page as on and non-interactive; pages 0, 1 and 2 map to
        /// overview, players and fixtures.
        /// </summary>
        private void changeMenuByPage(int page, int totalPage)
        {
            Toggle toggle = null;
            // All three are made interactable first, so only the toggle chosen below ends up
            // locked.
            this.overviewBtn.interactable = true;
            this.fixtureBtn.interactable = true;
            this.playersBtn.interactable = true;
            switch (page)
            {
                case 0:
                    toggle = this.overviewBtn;
                    break;

                case 1:
                    toggle = this.playersBtn;
                    break;

                case 2:
                    toggle = this.fixtureBtn;
                    break;
            }
            // Locking the current tab stops the user from switching it off while its page is
            // shown.
            toggle.interactable = false;
            // isOn is set only when it is off, so a toggle that is already on raises no change
            // event.
            if (!toggle.isOn)
            {
                toggle.isOn = true;
            }
        }

        private void OnDestroy()
        {
            this.overviewBtn.onValueChanged.RemoveAllListeners();
            this.playersBtn.onValueChanged.RemoveAllListeners();
        }

        private void OnFixtureBtnChange(bool value)
        {
            if (value)
            {
                this.pageView.changeCurrentPage(2, false);
            }
        }

        private void OnOverviewBtnChange(bool value)
        {
            if (value)
            {
                this.pageView.changeCurrentPage(0, false);
            }
        }
    }
}
