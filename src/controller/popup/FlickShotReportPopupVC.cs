/*
 * Shows a report of one player's special training. init builds the popup view and hooks the close
 * button to remove the popup by id. It then hands the view the training definition, the player's
 * stat for that training and the player, and only then calls the view's own init.
 */
namespace controller.popup
{
	using UnityEngine;
	using UnityEngine.Events;

	using model.data.team;
	using model.data.training;
	using view.popup;

	public class FlickShotReportPopupVC : BasePopupVC<FlickShotReportPopupVP>, IPopupViewController
	{
		/// <summary>
		/// Both public fields are read only in init, so the caller must set them before the popup
		/// manager calls it.
		/// </summary>
		[HideInInspector]
		public SpecialTrainingType trainingType;
		[HideInInspector]
		public Player playerData;

		public FlickShotReportPopupVC() {
		}

		public void init()
		{	
			createView("FlickShotReportPopup");
			this.view.closeBtn.onClick.AddListener(
				delegate() {
					GameManager.instance.popupManager.removePopupById(getId());
				}
			);

			this.view.training = GameManager.instance.trainingProxy.getSpecialTrainingByType (trainingType);
			// The enum's integer value indexes the player's special_training collection, so that
			// collection's order must match the enum.
			this.view.trainingStat = playerData.special_training [(int)trainingType];
			this.view.playerData = playerData;
			this.view.init ();
		}

		public void destroy()	{
		}

		public PopupTypes getType()
		{
			return PopupTypes.FLICK_SHOT_REPORT;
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
