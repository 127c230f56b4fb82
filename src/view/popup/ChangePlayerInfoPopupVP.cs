/*
 * Player info popup presenter. With player set beforehand, init shows the club kit jersey with the
 * player's number and fills in the name, number and nationality. The title and close button come
 * from PopupBack in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using view.common;

using model.data.team;

namespace view.popup
{
	public class ChangePlayerInfoPopupVP : MonoBehaviour, IViewPresenter
	{
		[HideInInspector]
		public Player player;
		[HideInInspector]
		public Text titleTxt;
		[HideInInspector]
		public Button closeBtn;
		public InputField nameInput, numberInput;
		public Button saveBtn, changeBtn;
		public ClubJersey jersey;
		public Image langIconImg;
		public Text langTitleTxt;
		public PopupBack popupBack;

		//////////////////////////////////////////////
		public ChangePlayerInfoPopupVP()
		{
		}

		void Awake()
		{
			this.titleTxt = this.popupBack.titleTxt;
			this.closeBtn = this.popupBack.closeBtn;
		}

		public void init()
		{
			// player must be assigned before init, since every line here reads it.
			this.jersey.show(this.player.teamObj.clubObj.kit, this.player.number);
			this.titleTxt.text = player.name;
			this.nameInput.text = player.name;
			this.numberInput.text = player.number.ToString();
			this.langTitleTxt.text = player.nationality;

			// Without a cached flag for the nationality, the icon keeps its prior sprite.
			if (CachedImages.flags.ContainsKey(player.nationality))
			{
				this.langIconImg.sprite = CachedImages.flags[player.nationality];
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
