/*
 * A popup for reporting a team. Awake takes the title and close button from PopupBack and hides
 * reportBtn. init fills the title and a description that includes the club name, so team must be
 * assigned before init runs because it reads team.clubObj.name.
 */
using UnityEngine;
using UnityEngine.UI;
using view.common;
using model.data.team;

namespace view.popup
{
    public class UserReportPopupVP : MonoBehaviour, IViewPresenter {

        [HideInInspector]
        public Button closeBtn;
        [HideInInspector]
        public Text titleTxt;
        [HideInInspector]
        public Team team;
        public SimpleBtn reportBtn;
        public PopupBack popupBack;
        public Button changeBtn;
        public Text issueTxt;
        public Text descTxt;
		
        void Awake()
        {
            titleTxt = popupBack.titleTxt;
            closeBtn = popupBack.closeBtn;

            reportBtn.gameObject.SetActive(false);
        }

        public void init() {
            titleTxt.text = "REPORT".Translate();
            descTxt.text = "REPORTING_CHOOSE_ISSUE".Translate(new string[] {team.clubObj.name});
        }

        void OnDestroy()
        {
            closeBtn.onClick.RemoveAllListeners();
        }
    }
}
