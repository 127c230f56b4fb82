/*
 * Displays one staff member with their current level and, when a next level exists, the upgraded
 * description, salary and token requirement. StaffScreenVP sets staffData and upgradedStaffData
 * and then calls show. The upgrade button asks for confirmation and then sends the upgrade
 * request.
 */
using UnityEngine;
using UnityEngine.UI;

using model;
using model.data;

using view.popup;
using view.common;
using controller.popup;

namespace view.staffscreen
{
	public class StaffListItem : MonoBehaviour
	{
		public Staff staffData;
		
		public Staff upgradedStaffData;

		public Text titleTxt;
		public Text descTxt;
		public Text nameTxt;
		public Text salaryTxt;
		public Text upgradedSalaryTxt;
		public Text upgradedDescTxt;
		public Text levelTxt;
		public SimpleBtn upgradeBtn;
		public ProfilePhoto staffPhoto;

		void Start () {
			// The lambdas read staffData and upgradedStaffData when clicked, so values assigned
			// after Start are used. The request goes out only if ClubProxy.requirementControl
			// accepts the upgraded level's requirements.
			upgradeBtn.GetComponent<Button>().onClick.AddListener(() => {

				AlertPopupVC alert = new AlertPopupVC(AlertTypes.YES_NO_DESCRIPTION, "INFO".Translate(), "STAFF_WANT_UPGRADE".Translate(staffData.name), true);
				GameManager.instance.popupManager.show(alert);
				alert.view.yesBtn.onClick.AddListener(() =>
				{
					if(ClubProxy.requirementControl(upgradedStaffData.require))
					{
						GameManager.instance.serverConnector.upgradeStaffReq(staffData.type);
					}
				});
			});

		}

		public void show()
		{
			descTxt.text = staffData.desc;
			nameTxt.text = staffData.name;
			titleTxt.text = staffData.type.ToUpper().Translate();
			salaryTxt.text = "SALARY".Translate() + " " + staffData.require.money.ToString().ToFormatedDigit();
			levelTxt.text = "LEVEL".Translate() + " " + staffData.level;

			// The photo loads only once per item; later show calls keep the first image.
			if(!staffPhoto.photoLoaded)
			{
				staffPhoto.loadFromURL(GameManager.instance.settingsProxy.data.asset_url + "shared/" + staffData.asset_thumb);
			}
			
			// A null upgrade means no next level: the button is hidden and the upgrade columns
			// show a dash.
			if(upgradedStaffData != null)
			{
				upgradeBtn.gameObject.SetActive(true);
				upgradedDescTxt.text = upgradedStaffData.desc;
				upgradedSalaryTxt.text = "SALARY".Translate() + " " + upgradedStaffData.require.money.ToString().ToFormatedDigit();

				upgradeBtn.updateButtonText("UPGRADE".Translate());
				upgradeBtn.updateIconText(upgradedStaffData.require.token.ToString());
			}
			else
			{
				upgradeBtn.gameObject.SetActive(false);
				upgradedDescTxt.text = "-";
				upgradedSalaryTxt.text = "-";
			}
		}

		void OnDestroy()
		{
			upgradeBtn.GetComponent<Button>().onClick.RemoveAllListeners();		
		}
	}
}
