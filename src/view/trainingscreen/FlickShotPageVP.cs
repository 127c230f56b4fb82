/*
 * Routes special trainings to the corner, free kick, penalty and pass panels by their
 * special_type, and clears each panel's start button listeners on destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using model.data.training;
using controller.popup;

namespace view.trainingscreen
{
	public class FlickShotPageVP : MonoBehaviour
	{
		public TrainingFlickShotPanel cornerPanel;
		public TrainingFlickShotPanel freekickPanel;
		public TrainingFlickShotPanel penaltyPanel;
		public TrainingFlickShotPanel passPanel;

		// Mono Funcs

		public void init()
		{
			List<SpecialTraining> specialTrainings = GameManager.instance.trainingProxy.getSpecialTrainings().Values.ToList();
			// Reads only the first four values in dictionary order and needs at least four. Types
			// 0 to 3 map to corner, free kick, penalty and pass, and any other type is skipped.
			for (int i = 0; i < 4; i++)
			{
				switch(specialTrainings[i].special_type)
				{
				case 0: cornerPanel.show(specialTrainings[i]);
					break;
				case 1: freekickPanel.show(specialTrainings[i]);
					break;
				case 3: passPanel.show(specialTrainings[i]);
					break;
				case 2: penaltyPanel.show(specialTrainings[i]);
					break;
				}
			}
		}

		void OnDestroy()
		{
			cornerPanel.startBtn.onClick.RemoveAllListeners();
			freekickPanel.startBtn.onClick.RemoveAllListeners();
			penaltyPanel.startBtn.onClick.RemoveAllListeners();
			passPanel.startBtn.onClick.RemoveAllListeners();
		}

		public void updatePage()
		{
			
		}
	}
}
