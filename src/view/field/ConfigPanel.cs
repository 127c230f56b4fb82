using UnityEngine;
using UnityEngine.UI;
using view.field.gamemodes;

namespace view.field {
	/// <summary>
	/// Tuning panel for FlickShotSceneVP: Apply writes the slider level and the speed and curve
	/// multipliers into the shared BaseGameMode.ballMoveParams, then sets the field up again;
	/// refresh copies current values back into the controls.
	/// </summary>
	public class ConfigPanel : MonoBehaviour {
		public Slider levelSlider;
		public InputField curveInputField;
		public InputField speedInputField;
		public Button applyBtn;

		FlickShotSceneVP flickVP;

		void Start() {
			flickVP = FindObjectOfType<FlickShotSceneVP>();
			applyBtn.onClick.AddListener(() => {
				// The cast truncates, e.g. 2.7 becomes 2.
				flickVP.difficultyLevel = (int)levelSlider.value;

				// A multiplier left empty or not a number keeps its value; the current culture's
				// decimal separator is read.
				float value;
				if (float.TryParse(speedInputField.text, out value)) BaseGameMode.ballMoveParams.speedMultiply = value;
				if (float.TryParse(curveInputField.text, out value)) BaseGameMode.ballMoveParams.curveMultiply = value;

				// The field is set up again with the current game type and player, so new values
				// take effect at once.
				flickVP.setupField(flickVP.currentGameType, flickVP.playerData);
			});
		}

		public void refresh(int level) {
			// ToString uses the current culture, the same format the apply handler parses.
			curveInputField.text = BaseGameMode.ballMoveParams.curveMultiply.ToString();
			speedInputField.text = BaseGameMode.ballMoveParams.speedMultiply.ToString();
			levelSlider.value = level;
		}
	}
}
