/*
 * Connects four tab toggles to a paging view holding the training, flick-shot, physio and position
 * pages, in that order as pages 0 to 3. A tab that turns on moves the pager, and a page change
 * from the pager marks its tab as on. The current tab is also made non-interactable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace view.trainingscreen
{
    public class TrainingScreenVP : MonoBehaviour, IViewPresenter
    {
        public TrainingPageVP trainingPage;
        public FlickShotPageVP flickPage;
        public PhysioPageVP physioPage;
        public PositionPageVP positionPage;

        public Toggle trainingBtn;
        public Toggle flickBtn;
        public Toggle physioBtn;
        public Toggle positionBtn;

        public common.ScrollPaging pageView;

        public TrainingScreenVP()
        {
        }

        /// <summary>
        /// Sets up the four pages, with preSelectedPlayerId (-1 for none) chosen on the training
        /// page, and joins the tabs and the page view, starting on the training page.
        /// </summary>
        public void init(int preSelectedPlayerId)
        {
            trainingPage.init(preSelectedPlayerId);
            flickPage.init();
            physioPage.init();
            positionPage.init();

            // Each handler ignores false, because a tab turning off also fires its listener; only
            // the tab that turns on moves the page.
            trainingBtn.onValueChanged.AddListener(onTrainingBtnChanged);
            flickBtn.onValueChanged.AddListener(onFlickBtnChanged);
            physioBtn.onValueChanged.AddListener(onPhysioBtnChanged);
            positionBtn.onValueChanged.AddListener(onPositionBtnChanged);
            pageView.onPageChanged += changeMenuByPage;
            pageView.changeCurrentPage(0, true);
        }

        private void OnDestroy()
        {
            trainingBtn.onValueChanged.RemoveAllListeners();
            flickBtn.onValueChanged.RemoveAllListeners();
            physioBtn.onValueChanged.RemoveAllListeners();
            positionBtn.onValueChanged.RemoveAllListeners();
        }

        /// <summary>
        /// First enables every tab, then disables only the tab of the shown page so it can't be
        /// pressed again. If that tab is not already on, it is switched on. For example, paging to
        /// 2 turns physioBtn on and makes it non-interactable.
        /// </summary>
        private void changeMenuByPage(int page, int totalPage)
        {

            Toggle newBtn = null;

            trainingBtn.interactable = true;
            flickBtn.interactable = true;
            physioBtn.interactable = true;
            positionBtn.interactable = true;

            switch (page)
            {
                case 0:
                    newBtn = trainingBtn;
                    break;
                case 1:
                    newBtn = flickBtn;
                    break;
                case 2:
                    newBtn = physioBtn;
                    break;
                case 3:
                    newBtn = positionBtn;
                    break;
            }

            newBtn.interactable = false;
            if (!newBtn.isOn)
            {
                newBtn.isOn = true;
            }
        }

        void onTrainingBtnChanged(bool value)
        {
            if (!value)
            {
                return;
            }
            pageView.changeCurrentPage(0, false);
        }

        void onFlickBtnChanged(bool value)
        {
            if (!value)
            {
                return;
            }
            pageView.changeCurrentPage(1, false);
        }

        void onPhysioBtnChanged(bool value)
        {
            if (!value)
            {
                return;
            }
            pageView.changeCurrentPage(2, false);
        }
        void onPositionBtnChanged(bool value)
        {
            if (!value)
            {
                return;
            }
            pageView.changeCurrentPage(3, false);
        }
    }
}
