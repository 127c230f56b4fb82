/*
 * Alert popup presenter that shows a title, a description and an optional icon, with a button set
 * chosen by AlertTypes. Button listeners are attached elsewhere and are removed on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

using view.common;

namespace view.popup
{
	public class AlertPopupVP : MonoBehaviour, IViewPresenter
	{	
		/// <summary>
		/// Filled in Awake from the shared PopupBack, so these fields are null before Awake runs.
		/// </summary>
		[HideInInspector]
		public Text titleTxt;
		[HideInInspector]
		public Button closeBtn;

		public Image icon;
		public Text descTxt;
		public Button yesBtn, okBtn, noBtn;
		public PopupBack popupBack;
		public Transform container;

		public AlertPopupVP()
		{
		}

		void Awake()
		{
			this.titleTxt = this.popupBack.titleTxt;
			this.closeBtn = this.popupBack.closeBtn;
		}

		/// <summary>
		/// Title and description are shown as the controller gives them (it has translated them
		/// already). Every button is hidden first so earlier calls leave none visible.
		/// </summary>
		public void show(AlertTypes type, string title, string desc, Sprite descSpr, Sprite spr = null)
		{
			this.descTxt.text = desc;
			this.titleTxt.text = title;
			this.yesBtn.gameObject.SetActive(false);
			this.noBtn.gameObject.SetActive(false);
			this.okBtn.gameObject.SetActive(false);
			// The icon shows only when a description sprite is given. Otherwise it is hidden and
			// its old sprite stays.
			this.icon.gameObject.SetActive(null != descSpr);
			if(null != descSpr)
			{
				this.icon.sprite = descSpr;
			}

			// DESCRIPTION_ONLY and any unlisted type leave all three buttons hidden.
			switch(type)
			{
				case AlertTypes.DESCRIPTION_ONLY:
				break;
				case AlertTypes.OK_DESCRIPTION:
					this.okBtn.gameObject.SetActive(true);
				break;
				case AlertTypes.YES_NO_DESCRIPTION:
					this.yesBtn.gameObject.SetActive(true);
					this.noBtn.gameObject.SetActive(true);
				break;
			}
		}

		void OnDestroy()
		{
			// Removes every listener on these buttons, including those added by other code.
			this.yesBtn.onClick.RemoveAllListeners();
			this.noBtn.onClick.RemoveAllListeners();
			this.okBtn.onClick.RemoveAllListeners();
			this.closeBtn.onClick.RemoveAllListeners();
		}

		//----------------------------------------------------------
		public void turnOfflineMode(bool isOffline)
		{
		}
	}
}
