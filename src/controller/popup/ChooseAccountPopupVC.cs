/*
 * Lets the user pick between the club already loaded and another club, sending chooseAccount with
 * the chosen club's user. updateView passes myClub and the other club to the view and is called
 * separately from init. When choose_account arrives, the popup closes, the header stats are
 * refreshed and the current screen is redrawn.
 */
using model.data;
using UnityEngine;
using view.popup.chooseaccount;

namespace controller.popup
{
    public class ChooseAccountPopupVC : BasePopupVC<ChooseAccountPopupVP>, IPopupViewController
    {
        public ChooseAccountPopupVC()
        {
        }

        #region IPopupViewController implementation

        public void init()
        {
            createView("ChooseAccountPopup", false);

            Messenger.AddListener<SimpleJSON.JSONClass>("choose_account", onServerResponse);
            view.selectCurrBtn.onClick.AddListener(() =>
            {
                GameManager.instance.serverConnector.chooseAccount(view.currentClub.user);
            });

            view.selectOtherBtn.onClick.AddListener(() =>
            {
                GameManager.instance.serverConnector.chooseAccount(view.otherClub.user);
            });
        }

        public void updateView(Club other)
        {
            view.updatePage(GameManager.instance.clubProxy.myClub, other);
        }

        public void destroy()
        {
            // The button listeners are cleared along with the message listener.
            Messenger.RemoveListener<SimpleJSON.JSONClass>("choose_account", onServerResponse);
            view.selectCurrBtn.onClick.RemoveAllListeners();
            view.selectOtherBtn.onClick.RemoveAllListeners();
        }

        public PopupTypes getType()
        {
            return PopupTypes.CHOOSE_ACCOUNT;
        }

        public GameObject getView()
        {
            return view.gameObject;
        }

        #endregion

        private void onServerResponse (SimpleJSON.JSONClass json)
        {
            GameManager.instance.popupManager.removePopupById(getId());
            GameManager.instance.viewManager.header.view.updateStats();
            GameManager.instance.viewManager.refreshView(true);
        }
    }
}
