/*
 * Edits the club kit in a popup whose view works on a DeepClone of clubProxy.myClub.kit. Save
 * compares the edited kit with the stored one by their serialized JSON text: an unchanged kit just
 * closes the popup, while a changed one must pass the requirement check with the kit save price
 * before saveClubKitReq is sent and the popup closes. A save_club_kit message reloads the view
 * from the model.
 */
using model;
using model.data;
using model.data.team;
using UnityEngine;
using view.popup;

namespace controller.popup
{
    public class ClubLogoEditPopupVC : BasePopupVC<ClubLogoEditPopupVP>, IPopupViewController
    {
		private int _savePrice;
        public ClubLogoEditPopupVC()
        {
        }

        #region IPopupViewController implementation

        public void init()
        {
            // Cleared before createView, since viewAlign reads it one frame after creation.
            isInTopLayer = false;
            createView("ClubLogoEditPopup", false);
            view.init();
            view.saveBtn.onClick.AddListener(saveBtnHandler);
            view.closeBtn.onClick.AddListener(closeBtnHandler);
            _savePrice = GameManager.instance.settingsProxy.data.price_for_clubkit_save;
            view.saveBtn.GetComponent<view.common.SimpleBtn>().updateIconText(_savePrice.ToString());
            Messenger.AddListener <SimpleJSON.JSONClass>("save_club_kit", onServerResponseHandler);
            updateView();
        }

        public void destroy()
        {
            view.saveBtn.onClick.RemoveAllListeners();
            view.closeBtn.onClick.RemoveAllListeners();
            Messenger.RemoveListener<SimpleJSON.JSONClass>("save_club_kit", onServerResponseHandler);
        }

        public PopupTypes getType()
        {
            return PopupTypes.CLUB_LOGO_EDIT;
        }

        public GameObject getView()
        {
            return view.gameObject;
        }

        #endregion
        private void onServerResponseHandler (SimpleJSON.JSONClass json)
        {
            updateView();
        }

        public void updateView()
        {
            // Each call hands the view a new clone, so any unsaved edits in the view are replaced.
            view.updatePage(GameManager.instance.clubProxy.myClub.kit.DeepClone<ClubKit>());
        }

        private void saveBtnHandler()
        {
            var clubMdl = GameManager.instance.clubProxy.myClub;
            // Compared as serialized text, so two kits with equal fields count as unchanged even
            // when they are different objects.
            if(SimpleJSONSerializer.serialize(view.clubKit).ToString() == SimpleJSONSerializer.serialize(clubMdl.kit).ToString()){
                GameManager.instance.popupManager.removePopupById(getId());
                return;
            }
            if (ClubProxy.requirementControl(Requirement.create(_savePrice, 0, 0, 0, 0, 20, 0)))
            {
                GameManager.instance.serverConnector.saveClubKitReq(view.clubKit);
                // Closes right after sending, without waiting for save_club_kit.
                closeBtnHandler();
            }
        }

        private void closeBtnHandler()
        {
            GameManager.instance.popupManager.removePopupById(id);
        }
    }
}
