/*
 * Tells the player a requirement is not met and offers the matching way forward. The caller sets
 * type before init. init builds the view and hooks the close button, and the switch on type gives
 * the action button its label and handler. ClubLevel only closes, Facility opens the Ground view
 * and then closes, and Resource opens the store popup and then closes.
 */
namespace controller.popup
{
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.UI;
	
	using model.data.team;
	using view.popup;

    public class NotEnoughResourcesPopupVC : BasePopupVC<NotEnoughResourcesPopupVP>, IPopupViewController
	{
		public NotEnoughResourceType type;
		
		public NotEnoughResourcesPopupVC()
		{
		}
		
		public void init()
		{	
			createView("NotEnoughResourcesPopup");
			
			this.view.closeBtn.onClick.AddListener(
				delegate() {
					closeHandler();
				}
			);

			// A type outside the three cases gets no label set here and no action listener.
			switch (type)
			{
			case NotEnoughResourceType.ClubLevel:
				this.view.actionBtn.updateButtonText("OKAY");
				
				this.view.actionBtn.GetComponent<Button>().onClick.AddListener(
					delegate() {
						closeHandler();
					}
					);
				break;
				
			case NotEnoughResourceType.Facility:
				this.view.actionBtn.updateButtonText("FACILITIES");
				
				this.view.actionBtn.GetComponent<Button>().onClick.AddListener(
					delegate() {
						// Navigation runs before closeHandler, so the target view or store popup
						// is already requested when this popup is removed.
						gotoFacility();
						closeHandler();
					}
					);
				break;
				
			case NotEnoughResourceType.Resource:
				this.view.actionBtn.updateButtonText("GOTO_STORE");
				
				this.view.actionBtn.GetComponent<Button>().onClick.AddListener(
					delegate() {
						gotoStoreBtnHandler();
						closeHandler();
					}
					);
				break;
			}
		}

		public void destroy()	{
			this.view.closeBtn.onClick.RemoveAllListeners();
		}

		// CLOSE BUTTON LISTENER
		private void closeHandler()	{
			GameManager.instance.popupManager.removePopupById(id);
		}

		private void gotoStoreBtnHandler() {
			StorePopupVC storePopup = new StorePopupVC();
			GameManager.instance.popupManager.show(storePopup, true);
		}

		private void gotoFacility() {
			GameManager.instance.viewManager.changeView (ViewType.Ground);
		}

		public PopupTypes getType()
		{
			return PopupTypes.NOT_ENOUGH_RESOURCES;
		}
		
		public GameObject getView()
		{
			return this.view.gameObject;
		}

		int IPopupViewController.getId ()
		{
			return this.getId ();
		}
		
		void IPopupViewController.setId (int id)
		{
			this.setId (id);
		}
		
		string IPopupViewController.getCustomId ()
		{
			return this.getCustomId ();
		}
		
		void IPopupViewController.setCustomId (string customId)
		{
			this.setCustomId (customId);
		}
	}
}
