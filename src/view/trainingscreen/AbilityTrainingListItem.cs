/*
 * Shows a training's name once at Start, so training must be set before then; on destroy it clears
 * the button's click listeners.
 */
using UnityEngine;

using model.data.training;
using view.common;

namespace view.trainingscreen
{
	public class AbilityTrainingListItem : MonoBehaviour
	{
		public UnityEngine.UI.Text titleTxt;

		[HideInInspector]
		public AbilityTraining training;

		void Start()
		{
			titleTxt.text = training.name;
		}

		void OnDestroy()
		{
			GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();	
		}
	}
}
