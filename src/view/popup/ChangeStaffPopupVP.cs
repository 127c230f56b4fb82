/*
 * Staff swap popup presenter. updatePage shows the names and money requirements of the current and
 * the other staff member side by side, and destroy removes the close and save listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using view.common;

using model.data.team;
using model.data;

namespace view.popup
{
	public class ChangeStaffPopupVP : MonoBehaviour, IViewPresenter 
	{	
		public Button closeBtn, saveBtn;
		public Text currNameTxt, currBenefitTxt, currMoneyTxt;
		public Text otherNameTxt, otherBenefitTxt, otherMoneyTxt;
		public ProfilePhoto currStaffPhoto, otherStaffPhoto;

		public ChangeStaffPopupVP()
		{
		}

		void Start()
		{

		}

		public void updatePage(Staff currStaff, Staff otherStaff)
		{
			this.currNameTxt.text= currStaff.name;
			// Money comes from each staff member's require object and is written with ToString.
			this.currMoneyTxt.text= currStaff.require.money.ToString();

			this.otherNameTxt.text= otherStaff.name;
			this.otherMoneyTxt.text= otherStaff.require.money.ToString();

		}

		void OnDestroy()
		{
			this.closeBtn.onClick.RemoveAllListeners();
			this.saveBtn.onClick.RemoveAllListeners();
		}
	}
}
