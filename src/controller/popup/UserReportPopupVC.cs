namespace controller.popup
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using SimpleJSON;

	using view.popup;
	using view.popover;

	/// <summary>
	/// Reports another club. The player picks an issue with the change button, which shows the
	/// report button; the report sends user_report with the team id and the issue's key, and the
	/// reply closes the popup. teamId must be set before init.
	/// </summary>
	public class UserReportPopupVC : BasePopupVC<UserReportPopupVP>, IPopupViewController
	{
		/// <summary>
		/// The issues a club can be reported for: the names and the badge its user chooses.
		/// </summary>
		private static readonly string[] issueKeys = new string[] {
			"REPORT_ISSUE_CLUB_NAME",
			"REPORT_ISSUE_MANAGER_NAME",
			"REPORT_ISSUE_STADIUM_NAME",
			"REPORT_ISSUE_CLUB_LOGO"
		};

		public int teamId;

		private string _issueKey = string.Empty;

		public UserReportPopupVC() {
		}

		public void init()
		{
			createView("UserReportPopup");

			Messenger.AddListener<JSONClass>("user_report", onServerResponse);

			this.view.team = GameManager.instance.teamProxy.getDataById(teamId);
			this.view.init();

			this.view.closeBtn.onClick.AddListener(
				delegate() {
					GameManager.instance.popupManager.removePopupById(getId());
				}
			);

			this.view.changeBtn.onClick.AddListener(
				delegate() {
					List<SelectionPopoverData> issues = new List<SelectionPopoverData>();
					for (int i = 0; i < issueKeys.Length; i++) {
						SelectionPopoverData data = new SelectionPopoverData();
						data.title = issueKeys[i].Translate();
						issues.Add(data);
					}
					var selectionPopover = BasePopover.create(PopoverType.SELECTION_POPOVER) as SelectionPopover;
					selectionPopover.onSelectItem = (selectedIndex, data, item) => {
						_issueKey = issueKeys[selectedIndex];
						this.view.issueTxt.text = data.title;
						this.view.reportBtn.gameObject.SetActive(true);
					};
					selectionPopover.show(this.view.changeBtn.transform.position, issues, this.view.issueTxt.text);
				}
			);

			this.view.reportBtn.GetComponent<Button>().onClick.AddListener(
				delegate() {
					if (_issueKey == string.Empty) {
						return;
					}
					GameManager.instance.serverConnector.userReportReq(teamId, _issueKey);
				}
			);
		}

		/// <summary>
		/// Any user_report response closes the popup.
		/// </summary>
		private void onServerResponse(JSONClass res)
		{
			GameManager.instance.popupManager.removePopupById(getId());
		}

		public void destroy()
		{
			Messenger.RemoveListener<JSONClass>("user_report", onServerResponse);
			this.view.changeBtn.onClick.RemoveAllListeners();
			this.view.reportBtn.GetComponent<Button>().onClick.RemoveAllListeners();
		}

		public PopupTypes getType()
		{
			return PopupTypes.USER_REPORT;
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
