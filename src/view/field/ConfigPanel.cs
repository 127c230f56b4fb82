using UnityEngine;
using UnityEngine.UI;
using view.field.gamemodes;

namespace view.field {
	public class ConfigPanel : MonoBehaviour {
		public Slider levelSlider;
		public InputField curveInputField;
		public InputField speedInputField;
		public Button applyBtn;

		FlickShotSceneVP flickVP;

		void Start() {
			flickVP = FindObjectOfType<FlickShotSceneVP>();
			applyBtn.onClick.AddListener(() => {
				flickVP.difficultyLevel = (int)levelSlider.value;

				// float.Parse throws on empty or non-numeric input, and it uses the current
				// culture's decimal separator.
				BaseGameMode.ballMoveParams.speedMultiply = float.Parse(speedInputField.text);
				BaseGameMode.ballMoveParams.curveMultiply = float.Parse(curveInputField.text);

				// The field is rebuilt so the new level and multipliers take effect at once.
				flickVP.setupField(flickVP.currentGameType, flickVP.playerData);
			});
		}

		public void refresh(int level) {
			curveInputField.text = BaseGameMode.ballMoveParams.curveMultiply.ToString();
			speedInputField.text = BaseGameMode.ballMoveParams.speedMultiply.ToString();
			levelSlider.value = level;
		}
	}
}
