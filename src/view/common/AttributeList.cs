/*
 * Lays out a row of attribute bars cloned from a template and animates them with DOTween to show
 * current values, added amounts and overflow past 100. init must run before show, because show
 * indexes the items that init creates.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace view.common {
	public class AttributeList : MonoBehaviour {
		public GameObject sampleItem;

		[HideInInspector]
		public int colmCount = 9;
		[HideInInspector]
		public float colmWidth = 130.0f;

		List<GameObject> allItems = new List<GameObject>();

		/// <summary>
		/// Places colmCount clones left to right, colmWidth apart; with the defaults, items sit at
		/// x = 0, 130, up to 1040.
		/// </summary>
		public void init() {
			GameObject item;
			for (int i = 0; i < colmCount; i++) {
				item = GameObject.Instantiate (sampleItem);
				item.transform.SetParent (transform);
				item.transform.localScale = Vector3.one;
				item.transform.localPosition = new Vector3 (i * colmWidth, 0.0f, 0.0f);
				allItems.Add (item);
			}
		}

		void OnDestroy() {
			Destroy(sampleItem.gameObject);
		}

		/// <summary>
		/// values must be no longer than the created item list, and valuesToAdd must be at least as
		/// long as values.
		/// </summary>
		public void show(List<int> values,  List<int> valuesToAdd, bool apply, int level = 1, bool showTotalValue = false) {
			for (int i = 0; i < values.Count; i++) {
				Image nextBar = allItems [i].transform.Find ("nextBar").GetComponent<Image> ();
				Image currBar = allItems [i].transform.Find ("currentBar").GetComponent<Image> ();
				Text percentTxt = allItems [i].transform.Find ("percentTxt").GetComponent<Text> ();
				Transform attrIncreasedMsg = allItems [i].transform.Find ("attrIncreasedMsg");
				attrIncreasedMsg.gameObject.SetActive (false);
				int finalValue = values [i] + valuesToAdd[i] * level;
				if (apply) {
					// At 100 or more, the bar fills, the increase message appears, and the bar
					// restarts from zero to the remainder: 130 fills, then grows to 0.3.
					if (finalValue >= 100) {
						int remainder = finalValue % 100;

						currBar.transform.DOScaleX (1.0f, 1.0f).OnComplete (() => {
							attrIncreasedMsg.gameObject.SetActive (true);
							currBar.transform.DOScaleX (0.0f, 0.0f);
							currBar.transform.DOScaleX (remainder / 100.0f, 1.0f).SetDelay (0.1f);
						}).SetDelay (0.1f);
					
					} else {
						nextBar.transform.DOScaleX (Mathf.Clamp(finalValue, 0, 100) / 100.0f, 1.0f).SetDelay (0.1f);
						currBar.transform.DOScaleX (Mathf.Clamp(finalValue, 0, 100) / 100.0f, 1.0f).SetDelay (0.1f);
					}
				} else {
					nextBar.transform.DOScaleX (Mathf.Clamp(finalValue, 0, 100) / 100.0f, 1.0f).SetDelay (0.1f);
					currBar.transform.DOScaleX (Mathf.Clamp(values[i], 0, 100) / 100.0f, 1.0f).SetDelay (0.1f);
				}
				if (showTotalValue) {
					percentTxt.text = "% " + (values [i] + valuesToAdd[i] * level);
				} else {
					percentTxt.text = "% " + valuesToAdd[i] * level;
				}
			}
		}
	}
}
