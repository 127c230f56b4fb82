namespace controller.popup
{
	using System.Collections.Generic;
	using UnityEngine;
	using SimpleJSON;

	using model;
	using model.data;
	using model.data.team;
	using model.data.training;

	using view.popup.training;

	/// <summary>
	/// One player's training for one position. Without a running order the start button sends
	/// apply_training for the player at level 1, after the training's requirement is checked; the
	/// reply shows the running order. playerId and trainingId must be set before init.
	/// </summary>
	public class TrainingPositionPopupVC : BasePopupVC<TrainingPositionPopupVP>, IPopupViewController
	{
		public int playerId;
		public int trainingId;

		public TrainingPositionPopupVC() {
		}

		public void init()
		{
			createView("TrainingPositionPopup");

			Messenger.AddListener<JSONClass>("apply_training", onServerResponse);

			this.view.init();

			this.view.closeBtn.onClick.AddListener(
				delegate() {
					GameManager.instance.popupManager.removePopupById(getId());
				}
			);

			this.view.startBtn.onClick.AddListener(
				delegate() {
					PositionTraining training = GameManager.instance.trainingProxy.getDataById(trainingId) as PositionTraining;
					if (!ClubProxy.requirementControl(training.require)) {
						return;
					}
					GameManager.instance.serverConnector.applyTraining(new List<int>{ playerId }, trainingId, 1);
				}
			);

			updateView();
		}

		/// <summary>
		/// The player's order for this position, if one runs, shows its progress.
		/// </summary>
		public void updateView()
		{
			Player player = GameManager.instance.playerProxy.getDataById(playerId);
			PositionTraining training = GameManager.instance.trainingProxy.getDataById(trainingId) as PositionTraining;
			Order order = null;
			if (player.position_training.ContainsKey(training.position_type)) {
				order = player.position_training[training.position_type];
			}
			this.view.updatePage(player, training, order);
		}

		private void onServerResponse(JSONClass res)
		{
			updateView();
		}

		public void destroy()
		{
			Messenger.RemoveListener<JSONClass>("apply_training", onServerResponse);
		}

		public PopupTypes getType()
		{
			return PopupTypes.TRAINING_POSITION;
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
