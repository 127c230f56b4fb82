/*
 * Shows one staff member's name, description and a bar value, and hooks up a boost button. init
 * must run once to attach the click handler; update can then be called for each staff member.
 */
using UnityEngine;
using UnityEngine.UI;
using model.data;

namespace view.popup.playerdetail
{
	public class PlayerDetailStaffPanel : MonoBehaviour
	{
		public Image staffImg;
		public Text staffNameTxt, descTxt;
		public Button boostBtn;
		public Slider barSlider;

		Staff _staff;

		public void init()
		{
			boostBtn.onClick.AddListener (() => boostClickHandler ());
		}

		void OnDestroy()
		{
			boostBtn.onClick.RemoveAllListeners ();
		}

		public void update(Staff staff, int value)
		{
			this._staff = staff;

			staffNameTxt.text = _staff.name;
			descTxt.text = _staff.desc;

			barSlider.value = value;

			// The background is scaled to the bar's fill fraction plus 0.1, capped at 1; a
			// normalized value of 0.5 gives an x scale of 0.6.
			float sliderBackVal = barSlider.normalizedValue + 0.1f;
			if (sliderBackVal > 1f) {
				sliderBackVal = 1f;
			}
			barSlider.transform.Find ("Background").transform.localScale = new Vector3 (sliderBackVal, 1f, 1f);
		}

		void boostClickHandler()
		{
			switch (_staff.type)
			{
			case "doctor":
				break;

			case "therapist":
				break;

			case "scout":
				break;
			}
		}
	}
}
