/*
 * Shows a generic alert popup with a title, a description, an optional sprite and a button layout
 * picked by AlertTypes. The constructors translate the given keys unless disableTranslate is set,
 * and init creates the view and shows it. Every button only removes the popup, so this controller
 * reports no choice back to the caller.
 */
using UnityEngine;
using view.popup;

namespace controller.popup
{
    public class AlertPopupVC : BasePopupVC<AlertPopupVP>, IPopupViewController
    {
        public AlertTypes alertType;
		public string title = string.Empty;
        public string desc = string.Empty;
        public Sprite descSpr = null;
        public AlertPopupVC (AlertTypes alertType, string title, string desc, bool disableTranslate = false)
        {
            this.alertType = alertType;
            if (disableTranslate)
            {
                this.title = title;
                this.desc = desc;
            }
            else
            {
                this.title = title.Translate();
                this.desc = desc.Translate();
            }
        }

        /// <summary>
        /// In this sprite-only form desc keeps its empty default, so the view gets an empty
        /// description next to the sprite.
        /// </summary>
        public AlertPopupVC (AlertTypes alertType, string title, Sprite spr, bool disableTranslate = false)
        {
            this.alertType = alertType;
            descSpr = spr;
            if (disableTranslate)
            {
                this.title = title;
            }
            else
            {
                this.title = title.Translate();
            }
        }

        public AlertPopupVC (AlertTypes alertType, string title, string desc, Sprite spr, bool disableTranslate = false)
        {
            this.alertType = alertType;
            descSpr = spr;
            if (disableTranslate)
            {
                this.title = title;
                this.desc = desc;
            }
            else
            {
                this.title = title.Translate();
                this.desc = desc.Translate();
            }
        }

        #region IPopupViewController implementation

        public void init()
        {
            // Passing false skips the preloader, so the base class assigns view before this call
            // returns and the lines below can use it.
            createView("AlertPopup", false);

            view.noBtn.onClick.AddListener(closedHandler);
            view.yesBtn.onClick.AddListener(closedHandler);
            view.okBtn.onClick.AddListener(closedHandler);
            view.closeBtn.onClick.AddListener(closedHandler);

            view.show(alertType, title, desc, descSpr);
        }

        public void destroy()
        {
        }

        public PopupTypes getType()
        {
            return PopupTypes.ALERT;
        }

        public GameObject getView()
        {
            return view.gameObject;
        }

        #endregion

        private void closedHandler()
        {
            // Removes the popup by the id stored through setId, so that id must match the one the
            // popup manager holds.
            GameManager.instance.popupManager.removePopupById(id);
        }
    }
}
