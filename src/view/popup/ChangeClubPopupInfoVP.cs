/*
 * Club info popup presenter. init copies the manager, club, stadium and nationality of ClubProxy's
 * myClub into the fields and the flag, and destroy removes the button listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using view.common;

namespace view.popup
{
	public class ChangeClubPopupInfoVP : MonoBehaviour, IViewPresenter
	{
		[HideInInspector]
		public Button closeBtn;
		public InputField managerInput, clubInput, stadInput;
		public Button saveBtn, changeBtn;
		public PopupBack popupBack;
		public Image langIconImg;
		public Text langTitleTxt;

		//////////////////////////////////////////////
		public ChangeClubPopupInfoVP()
		{
		}

		void Awake()
		{
			this.closeBtn = this.popupBack.closeBtn;
			// The title text is set literally, not translated.
			popupBack.titleTxt.text = "CLUB INFO";
		}

		public void init()
		{
			var club = GameManager.instance.clubProxy.myClub;
			this.managerInput.text = club.manager_name;
			this.clubInput.text = club.name;
			this.stadInput.text = club.stadium;
			this.langTitleTxt.text = club.nationality;

			// An uncached nationality keeps whatever sprite the image already had.
			if (CachedImages.flags.ContainsKey(club.nationality))
			{
				this.langIconImg.sprite = CachedImages.flags[club.nationality];
			}
		}

		void OnDestroy()
		{
			this.saveBtn.onClick.RemoveAllListeners();
			this.closeBtn.onClick.RemoveAllListeners();
			this.changeBtn.onClick.RemoveAllListeners();
		}
	}
}
