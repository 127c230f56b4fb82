/*
 * Drives a three-page finance screen made of an overview page, a TV sponsor page and a jersey
 * sponsor page. init prepares the three pages, subscribes to the page view's change event and
 * jumps to page 0. Each later page change sends the header a page-indicator key for that page.
 * OnDestroy removes the subscription.
 */
using UnityEngine;
using view.common;

namespace view.financescreen
{
    public class FinanceScreenVP : MonoBehaviour, IViewPresenter
    {
        public ScrollPaging pageView;
        public FinanceOverviewPageVP overviewPage;
        public FinanceSponsorPageVP tvSponsorPage;
        public FinanceSponsorPageVP jerseySponsorPage;

        /// <summary>
        /// Sets up the three pages and follows the page view, starting on the overview.
        /// </summary>
        public void init()
        {
            overviewPage.init();
            tvSponsorPage.init();
            jerseySponsorPage.init();
            pageView.onPageChanged += onPageChanged;
            // This runs after subscribing, so any page-change event raised by the jump reaches
            // onPageChanged.
            pageView.changeCurrentPage(0, true);
        }

        private void OnDestroy()
        {
            // Without this, pageView would keep a handler that points at a destroyed screen.
            pageView.onPageChanged-=onPageChanged;
        }

        private void onPageChanged(int currPage, int totalPage)
        {
            // Only pages 0 to 2 have a key; any other index leaves the header as it was.
            if(currPage == 0)
                GameManager.instance.viewManager.header.updatePageIndicator("FINANCE_OVERVIEW", currPage, totalPage);
            else if(currPage == 1)
                GameManager.instance.viewManager.header.updatePageIndicator("FINANCE_TV_SPONSOR", currPage, totalPage);
            else if(currPage == 2)
                GameManager.instance.viewManager.header.updatePageIndicator("FINANCE_JERSEY_SPONSOR", currPage, totalPage);
        }
    }
}
