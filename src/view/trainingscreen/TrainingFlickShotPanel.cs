/*
 * Shows the condition a special training requires as a percentage in condTxt, and clears the start
 * button's click handlers when the panel is destroyed.
 */
using UnityEngine;
using model.data.training;
using UnityEngine.UI;

namespace view.trainingscreen {
    public class TrainingFlickShotPanel : MonoBehaviour {
        [HideInInspector]
        private SpecialTraining _training;
        public Button startBtn;
        public Text condTxt;

        public void show(SpecialTraining training) {
            _training = training;
            condTxt.text = _training.require.condition.ToString() + "%";
        }

        private void OnDestroy() {
            startBtn.onClick.RemoveAllListeners();
        }
    }
}
