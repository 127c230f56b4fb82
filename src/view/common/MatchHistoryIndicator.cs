/*
 * Shows up to five match results as colored markers, read from a reversed copy of the given
 * history, so the history's last entry colors the first marker.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace view.common
{
	[RequireComponent(typeof(PrefabInstance))]
	public class MatchHistoryIndicator : MonoBehaviour
	{
		public MatchHistoryIndicator ()
		{
		}

		public void show (List<int> matchHistoryTmp)
		{
			var prefabInstance = GetComponent<PrefabInstance> ();
			// Includes inactive children, since markers are only activated as results fill them;
			// there must be at least min(5, count) Images.
			var markers = prefabInstance.transform.GetComponentsInChildren<Image> (true);
			var matchHistory = matchHistoryTmp.DeepClone ();
			matchHistory.Reverse ();
			
			for (int i = 0; i < 5; i++) {
				if (i > matchHistory.Count - 1) {
					continue;
				}
				markers [i].gameObject.SetActive (true);
				colorUpdate (markers [i], matchHistory [i]);
			}
		}
		
		/// <summary>
		/// 0 selects the lose color, 1 the draw color, and any other value the win color, each
		/// parsed from an RGBA hex string.
		/// </summary>
		void colorUpdate (Image img, int value)
		{
			Color col;
			switch (value) {
			case 0: // lose
				ColorUtility.TryParseHtmlString ("#B44344FF", out col);
				break;
			case 1: // draw
				ColorUtility.TryParseHtmlString ("#D3BB39FF", out col);
				break;
			default: //win
				ColorUtility.TryParseHtmlString ("#45BB50FF", out col);
				break;
			}			
			img.color = col;
		}
	}
}
