/*
 * Hosts the friendly match popup and switches between its list page and detail page, keeping one
 * of them active. Awake borrows the close button and title from the shared popup back and sets the
 * translated title.
 */
using UnityEngine;
using UnityEngine.UI;
using model.data;
using controller.popup;
using DG.Tweening;

namespace view.popup.friendlymatch
{
    public class FriendlyMatchPopupVP : MonoBehaviour
    {
        [HideInInspector]
        public Button closeBtn;

        [HideInInspector]
        public Text titleTxt;

        public Button inviteBtn;
        public view.common.PopupBack popupBack;

        public FriendlyMatchListPageVP listPage;
        public FriendlyMatchDetailPageVP detailPage;
        
        void Awake()
        {
            closeBtn = popupBack.closeBtn;
            titleTxt = popupBack.titleTxt;

            titleTxt.text = "FRIENDLY_MATCH".Translate();
        }

        void OnDestroy()
        {
            closeBtn.onClick.RemoveAllListeners();
            inviteBtn.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Called from a list row's schedule button; the list page is hidden before the detail page
        /// is filled with the chosen club.
        /// </summary>
        public void showDetailPage(Club clubData){
            listPage.gameObject.SetActive(false);
            detailPage.gameObject.SetActive(true);
            detailPage.updatePage(clubData);
        }

        public void showListPage(){
            listPage.gameObject.SetActive(true);
            detailPage.gameObject.SetActive(false);
        }

    }
}
