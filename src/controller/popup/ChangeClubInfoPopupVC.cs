/*
 * Edits the user's club manager name, club name, stadium and nationality in a popup. Save closes
 * without a request when nothing differs from clubProxy.myClub; otherwise it runs the requirement
 * check with the save price from settings and, if that passes, sends changeClubInfoReq and closes
 * straight away without waiting for a reply. The change button opens a flag selection popover, and
 * the chosen entry rewrites the nationality label and icon.
 */
using model;
using model.data;
using view.popup;
using view.popover;

namespace controller.popup
{
    using UnityEngine;
    using view.common;

    public class ChangeClubInfoPopupVC : BasePopupVC<ChangeClubPopupInfoVP>, IPopupViewController
    {
        public int _savePrice;
        public ChangeClubInfoPopupVC()
        {
        }

        #region IPopupViewController implementation

        public void init()
        {
            // Set before createView because viewAlign reads it one frame after the view is
            // created.
            isInTopLayer = false;
            createView("ChangeClubInfoPopup", false);

            view.init();
            // Read once per opening; the same value is shown on the button and charged in the
            // requirement check.
            _savePrice = GameManager.instance.settingsProxy.data.price_for_club_save;
            view.saveBtn.GetComponent<SimpleBtn>().updateIconText(_savePrice.ToString());

            view.closeBtn.onClick.AddListener(()=>
            {
                GameManager.instance.popupManager.removePopupById(getId());
            });

            view.saveBtn.onClick.AddListener(() =>
            {
                var clubMdl = GameManager.instance.clubProxy.myClub;
                // The nationality is held only in langTitleTxt's text, so that label is what gets
                // compared here and sent below.
                if (view.managerInput.text == clubMdl.manager_name && view.clubInput.text == clubMdl.name &&
                    view.stadInput.text == clubMdl.stadium && view.langTitleTxt.text == clubMdl.nationality)
                {
                    GameManager.instance.popupManager.removePopupById(getId());
                    return;
                }
                // If the check fails, the popup stays open and nothing is sent.
                if (ClubProxy.requirementControl(Requirement.create(_savePrice, 0, 0, 0, 0, 20, 0)))
                {
                    GameManager.instance.serverConnector.changeClubInfoReq(view.managerInput.text, view.clubInput.text,
                        view.stadInput.text, view.langTitleTxt.text);
                    GameManager.instance.popupManager.removePopupById(getId());
                }
            });

            view.changeBtn.onClick.AddListener(() =>
            {
                var selectionPopover = BasePopover.create(PopoverType.SELECTION_POPOVER) as SelectionPopover;
                selectionPopover.useNationsFlagsAsData();
                selectionPopover.show(view.changeBtn.transform.position, null, view.langTitleTxt.text);
                selectionPopover.onSelectItem = ((selectedIndex, data, item) => 
                {
                    view.langTitleTxt.text = data.title;
                    view.langIconImg.sprite = data.icon;
                });
            });
        }

        public void destroy()
        {
        }

        public PopupTypes getType()
        {
            return PopupTypes.CLUB_DETAIL_EDIT;
        }

        public GameObject getView()
        {
            return view.gameObject;
        }

        #endregion
    }
}
