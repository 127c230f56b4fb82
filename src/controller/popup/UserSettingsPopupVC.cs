namespace controller.popup
{
	using UnityEngine;

	using view.popup;
	using view.popover;

	/// <summary>
	/// The settings popup: music, sound and notification switches (the view saves them on every
	/// change), the language and the graphics quality.
	/// </summary>
	public class UserSettingsPopupVC : BasePopupVC<UserSettingsPopupVP>, IPopupViewController
	{
		public UserSettingsPopupVC() {
		}

		public void init()
		{
			createView("UserSettingsPopup");
			this.view.init();

			this.view.closeBtn.onClick.AddListener(
				delegate() {
					GameManager.instance.popupManager.removePopupById(getId());
				}
			);

			// The language list follows LocalizationManager.localizationList, so the picked index
			// is the language's index there.
			this.view.changeLangBtn.onClick.AddListener(
				delegate() {
					var selectionPopover = BasePopover.create(PopoverType.SELECTION_POPOVER) as SelectionPopover;
					selectionPopover.useLanguagesAsData();
					selectionPopover.onSelectItem = (selectedIndex, data, item) => {
						LocalizationManager.instance.currentLocal = LocalizationManager.instance.localizationList[selectedIndex];
						GameManager.instance.serverConnector.changeLangReq(LocalizationManager.instance.currentLocal.cultureCode);
						this.view.langTitleTxt.text = data.title;
						this.view.langIconImg.sprite = data.icon;
						this.view.updateDescs();
					};
					selectionPopover.show(this.view.changeLangBtn.transform.position, null, this.view.langTitleTxt.text);
				}
			);

			// Each press steps to the next quality level, after HIGH back to LOW; updateDescs shows
			// and saves it.
			this.view.changeQualityBtn.onClick.AddListener(
				delegate() {
					this.view.quality = (this.view.quality + 1) % this.view.qualityStrs.Length;
					this.view.updateDescs();
				}
			);
		}

		public void destroy()	{
		}

		public PopupTypes getType()
		{
			return PopupTypes.USER_SETTINGS;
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
