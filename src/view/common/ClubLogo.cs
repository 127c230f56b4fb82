/*
 * Builds a club logo from a kit by indexing cached sprite tables, then tints the back, pattern and
 * symbol images with the first three home colours.
 */
using UnityEngine;
using UnityEngine.UI;
using model.data.team;

namespace view.common {
	[RequireComponent(typeof(PrefabInstance))]
	public class ClubLogo : MonoBehaviour {
		[HideInInspector, PrefabInstanceField("maskShapeImg")]
		public Image maskShapeImg;
		[HideInInspector, PrefabInstanceField("maskShapeImg/patternImg")]
		public Image patternImg;
		[HideInInspector, PrefabInstanceField("symbolImg")]
		public Image symbolImg;
		[HideInInspector, PrefabInstanceField("overlayShapeImg")]
		public Image overlayShapeImg;
		[HideInInspector, PrefabInstanceField("backImg")]
		public Image backImg;

		ClubKit _kit;

		public void show(ClubKit kit) {
			_kit = kit;
			// The mask_shape index picks the back, mask and overlay sprites from two tables.
			backImg.sprite = CachedImages.MaskAndShapes[kit.mask_shape];
			patternImg.sprite = CachedImages.Patterns[kit.pattern];
			maskShapeImg.sprite = CachedImages.MaskAndShapes[kit.mask_shape];
			symbolImg.sprite = CachedImages.Symbols[kit.symbol];
			overlayShapeImg.sprite = CachedImages.OverlayShapes[kit.mask_shape];
			Color color = new Color ();
			// home_colors must hold at least three entries: back, pattern and symbol, in that
			// order.
			ColorUtility.TryParseHtmlString(_kit.home_colors[0], out color);
			backImg.color = color;
			ColorUtility.TryParseHtmlString(_kit.home_colors[1], out color);
			patternImg.color = color;
			ColorUtility.TryParseHtmlString(_kit.home_colors[2], out color);
			symbolImg.color = color;
		}

		/// <summary>
		/// Redraws from the kit stored by the last show call.
		/// </summary>
		public void refresh() {
			show (_kit);
		}
	}
}
