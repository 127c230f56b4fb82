/*
 * Shows an overall score as text and as five stars, each star worth 20 points and drawn full, half
 * or empty through its Image fillAmount.
 */
using UnityEngine;
using UnityEngine.UI;

namespace view.common
{
	[RequireComponent(typeof(PrefabInstance))]
	public class OverallQualityAllStars : MonoBehaviour
	{
		[HideInInspector]
		[PrefabInstanceField("star1/img")]
		public Image star1Img;

		[HideInInspector]
		[PrefabInstanceField("star2/img")]
		public Image star2Img;

		[HideInInspector]
		[PrefabInstanceField("star3/img")]
		public Image star3Img;
		
		[HideInInspector]
		[PrefabInstanceField("star4/img")]
		public Image star4Img;

		[HideInInspector]
		[PrefabInstanceField("star5/img")]
		public Image star5Img;

		[HideInInspector]
		[PrefabInstanceField("overallTxt")]
		public Text overallTxt;


		public OverallQualityAllStars ()
		{
		}


		public void show (int overall, int quality)
		{
			overallTxt.text = overall.ToString ();
			Image[] images = new Image[]{star1Img, star2Img, star3Img, star4Img, star5Img};
			// Example: 65 gives 3.25, so 4 stars are drawn; stars 0 to 2 are full, and star 3 is
			// half because 3.5 is not below 3.25.
			var sum = Mathf.CeilToInt (overall / 20f);
			if (sum > images.Length) {
				sum = images.Length;
			}
			for (int i=0; i<sum; i++) {
				var img = images [i];
				// A star is full only when the score passes the star's middle; 73 gives 3.65, so
				// star 3 is full.
				if (i + 0.5f < overall / 20f) {
					img.fillAmount = 1;
				} else {
					img.fillAmount = 0.5f;
				}
			}
			// Stars above the score are empty, whatever an earlier show or the prefab left in them.
			for (int i=sum; i<images.Length; i++) {
				images [i].fillAmount = 0;
			}
		}

	}
}
