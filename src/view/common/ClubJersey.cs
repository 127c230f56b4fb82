/*
 * Builds a shirt image from a club kit. A jersey pattern sprite tinted with the second home colour
 * sits over a shirt shape tinted with the first, and the number text is set.
 */
using UnityEngine;
using UnityEngine.UI;
using model.data.team;

namespace view.common {
	[RequireComponent(typeof(PrefabInstance))]
	public class ClubJersey : MonoBehaviour {
		[HideInInspector, PrefabInstanceField("overlayImg")]
		public Image overlayImg;
		[HideInInspector, PrefabInstanceField("shirtImg")]
		public Image shirtImg;
		[HideInInspector, PrefabInstanceField("patternImg")]
		public Image patternImg;
		[HideInInspector, PrefabInstanceField("numberTxt")]
		public Text numberTxt;

		ClubKit _kit;
		int _number;

		void Start() {
		}
			
		/// <summary>
		/// Kit and number are kept so refresh can redraw; home_colors needs at least two entries.
		/// </summary>
		public void show(ClubKit kit, int number) {
			_kit = kit;
			_number = number;
			patternImg.sprite = CachedImages.Jerseys [kit.jersey];
			shirtImg.sprite = Resources.Load<Sprite>("clubkit/shape_shirt");
			overlayImg.sprite = Resources.Load<Sprite>("clubkit/overlay_shirt");
			Color color = new Color ();
			ColorUtility.TryParseHtmlString(_kit.home_colors[0], out color);
			shirtImg.color = color;
			ColorUtility.TryParseHtmlString(_kit.home_colors[1], out color);
			patternImg.color = color;
			numberTxt.text = _number.ToString ();
		}

		/// <summary>
		/// Must follow a show call, which supplies the stored kit.
		/// </summary>
		public void refresh() {
			show (_kit, _number);
		}
	}
}
