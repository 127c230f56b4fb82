/*
 * Edits one player's name, shirt number and nationality in a popup; playerId has to be set before
 * init, which loads that player into the view. Save first runs the requirement check with the
 * player save price, then validates the inputs, and only then sends changePlayerInfoReq. Unlike
 * the club popup, this one closes only when the change_player_info message arrives, and destroy
 * removes that listener.
 */
namespace controller.popup
{
    using model;
    using model.data;
    using view.popover;
    using view.popup;
    using view.common;
    using UnityEngine;


    public class ChangePlayerInfoPopupVC : BasePopupVC<ChangePlayerInfoPopupVP>, IPopupViewController
    {
        /// <summary>
        /// Looked up once in init, so changing it afterwards does not reach the view.
        /// </summary>
        public int playerId;
		private int _savePrice;

        public ChangePlayerInfoPopupVC()
        {
        }

        #region IPopupViewController implementation

        public void init()
        {
            createView("ChangePlayerInfoPopup", false);

            Messenger.AddListener<SimpleJSON.JSONClass>("change_player_info", onServerResponse);
            view.player = GameManager.instance.playerProxy.getDataById(playerId);
            view.init();
			_savePrice = GameManager.instance.settingsProxy.data.price_for_player_save;
            view.saveBtn.GetComponent<SimpleBtn>().updateIconText(_savePrice.ToString());
                        
            view.closeBtn.onClick.AddListener(() =>
            {
                GameManager.instance.popupManager.removePopupById(getId());
            });

            view.saveBtn.onClick.AddListener(() =>
            {
                // The price check comes before validation, so a user who fails it never sees the
                // input alert.
                if (!ClubProxy.requirementControl(Requirement.create(_savePrice, 0, 0, 0, 0, 20, 0)))
                {
                    return;
                }
                // The name needs three or more characters and the number must not be empty; for
                // example "Al" with any number opens the alert and sends nothing.
                if (view.nameInput.text.Length < 3 || view.numberInput.text == string.Empty)
                {
                    AlertPopupVC alertPopup = new AlertPopupVC(AlertTypes.OK_DESCRIPTION,"INFO","ALERT_CHECK_INPUT_FIELDS");
                    GameManager.instance.popupManager.show(alertPopup);
                    return;
                }  
                // The number text is parsed to int here; the popup stays open until the server
                // answers.
                GameManager.instance.serverConnector.changePlayerInfoReq(playerId, view.nameInput.text,
                    int.Parse(view.numberInput.text),view.langTitleTxt.text);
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

        /// <summary>
        /// Any change_player_info message closes the popup; the payload is not checked.
        /// </summary>
        private void onServerResponse (SimpleJSON.JSONClass res)
        {
            GameManager.instance.popupManager.removePopupById(getId());
        }

        public void destroy()
        {
            Messenger.RemoveListener<SimpleJSON.JSONClass>("change_player_info", onServerResponse);
        }

        public PopupTypes getType()
        {
            return PopupTypes.CHANGE_PLAYER_INFO;
        }

        public GameObject getView()
        {
            return view.gameObject;
        }

        #endregion
    }
}
