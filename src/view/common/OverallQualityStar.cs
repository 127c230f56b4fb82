/*
 * Shows the overall value on a star with the quality beside it, leaving quality blank when it is
 * zero or less.
 */
using UnityEngine;
using UnityEngine.UI;

namespace view.common
{
	[RequireComponent(typeof(PrefabInstance))]
	public class OverallQualityStar : MonoBehaviour
	{
		[HideInInspector]
		[PrefabInstanceField("starImg")]
		public Image starImg;

		[HideInInspector]
		[PrefabInstanceField("qualityTxt")]
		public Text qualityTxt;

		[HideInInspector]
		[PrefabInstanceField("starImg/overallTxt")]
		public Text overallTxt;


		public OverallQualityStar ()
		{
		}


		public void show (int overall, int quality)
		{
			overallTxt.text = overall.ToString ();
			if (quality > 0) {
				qualityTxt.text = quality.ToString ();
			} else {
				qualityTxt.text = string.Empty;
			}
		}

	}
}
