/*
 * Runs a horizontal ticker. showItemsCoru lays the handler's items side by side, one per frame.
 * Update then moves them each frame at speed, or follows the mouse while its button is held. It
 * also wraps the item that left one end around to the other. _allItems is kept in left-to-right
 * order, and the wrap steps rely on that by reading its first and last entries.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

namespace view.common
{
	public class NewsSlideBar : MonoBehaviour
	{
	
		//	内部設定 
		[HideInInspector]
		public int id;
		[HideInInspector]
		public INewsSlideHandler slideDelegate;
		/// <summary>
		/// Gap added after each item's width, both when placing items and when wrapping them.
		/// </summary>
		public int spacing = 100;
		/// <summary>
		/// Units per second; a negative value scrolls left and a positive one right, and the sign
		/// also selects which wrap check runs.
		/// </summary>
		public float speed = -5;
		public Transform itemContainer;
		[HideInInspector]
		public bool dragged;

		//	アイテム管理
		List<GameObject> _allItems = new List<GameObject>();
		/// <summary>
		/// Mouse position in the previous held frame; zero means no drag is in progress.
		/// </summary>
		Vector3 _mouseDownPos = Vector3.zero;
		float totalWidth = 0;
		float _firstItemWidth;
		float _firstItemPosDiff;
		float _lastItemPosDiff;
		float _lastItemWidth;
		float _posX;
		
		#region unity events
		
		void Update ()
		{
			// The count check also keeps Update idle until showItemsCoru has added every item.
			if (_allItems.Count == 0 || _allItems.Count != slideDelegate.getNewsSlideItemCount (id)) {
				return;	
			}
			// Items that fit within the container do not scroll.
			if (totalWidth < itemContainer.GetComponent<RectTransform> ().rect.width) {
				return;	
			}			
			for (var i = 0; i < _allItems.Count; i++) { // アイテム移動
				if (Input.GetMouseButton (0)) {
					if (_mouseDownPos == Vector3.zero) {
						continue;	
					}   
					// Example: if the mouse moved 40 pixels right, _posX is -10 and each item
					// moves by +0.1.
					_posX = (_mouseDownPos - Input.mousePosition).x / 4;
					
					
					_allItems [i].transform.Translate (_posX * -0.01f, 0, 0);
				} else {			
					_allItems [i].transform.Translate (speed * Time.deltaTime, 0, 0);
				}
			}
			if (Input.GetMouseButton (0)) {
				_mouseDownPos = Input.mousePosition;	
			} else {
				_mouseDownPos = Vector3.zero;	
				dragged = false;
			}
			if (Mathf.Abs (_posX) > 1) {
				dragged = true;
			}
			// A drag still counts in the frame it is released, but its movement is not kept after it.
			if (!Input.GetMouseButton (0)) {
				_posX = 0;
			}

			//　毎フレームでは、レイアウト計算が間に合わないので、多少バッファを持たせる
			_firstItemWidth = _allItems.First ().GetComponent<RectTransform> ().rect.width;
			_lastItemWidth = _allItems.Last ().GetComponent<RectTransform> ().rect.width;
			_firstItemPosDiff = _allItems.First ().transform.localPosition.x + _firstItemWidth;
			_lastItemPosDiff = _allItems.Last ().transform.localPosition.x - itemContainer.GetComponent<RectTransform> ().rect.width;
	
			// A positive _posX means the mouse moved left this frame.
			if (speed < 0 || _posX > 0) {
				
			// アイテムを切り取って、最後に追加
				if (_firstItemPosDiff < 0) {
					// Example: if the last item is at 900 and 300 wide with spacing 100, the first
					// item moves to 1300.
					_allItems.First ().transform.localPosition = new Vector3 (_allItems.Last ().transform.localPosition.x + _allItems.Last ().GetComponent<RectTransform> ().rect.width + spacing, 0, 0);
					GameObject cutOut = _allItems.First ();
					_allItems.Remove (cutOut);
					_allItems.Add (cutOut);
					// Returns so that at most one item wraps per frame.
					return;
				}
			}

			if (speed > 0 || _posX < 0) {
			// アイテムを切り取って、最初に追加
				if (_lastItemPosDiff > 0) {
					_allItems.Last ().transform.localPosition = new Vector3 (_allItems.First ().transform.localPosition.x - (_lastItemWidth + spacing), 0, 0);
					GameObject cutOut = _allItems.Last ();
					_allItems.Remove (cutOut);
					_allItems.Insert (0, cutOut);
				}
			}
			
		}
	
		void OnDestroy ()
		{
			StopAllCoroutines ();
		}
	
		#endregion
		/// <summary>
		/// アイテム表示開始
		/// </summary>
		public void showItems ()
		{
			StopAllCoroutines ();
			StartCoroutine (showItemsCoru ());
		}
	
		IEnumerator showItemsCoru ()
		{
			var itemCount = slideDelegate.getNewsSlideItemCount (id);
		
			//前回スライドアイテムクリア
			for (int i = 0; i < _allItems.Count; i++) {
				if (_allItems [i] != null) {
					Destroy (_allItems [i]);
				}
			}
		
			_allItems.Clear ();
			// Only x is reset; the container keeps its vertical position.
			itemContainer.transform.localPosition = new Vector2 (0, itemContainer.transform.localPosition.y);
			totalWidth = 0;
			for (int i = 0; i < itemCount; i++) {
				var item = slideDelegate.getNewsSlideItem (id, i, null);
				item.SetActive (true);
				item.transform.SetParent (itemContainer);
				item.transform.localScale = Vector3.one;
				// Parked away from view until its width is known.
				item.transform.localPosition = new Vector3 (-500, -500, -500);
				_allItems.Add (item);
				// Waits one frame so layout has given the item its width before it is placed.
				yield return null;
				item.transform.localPosition = new Vector3 (totalWidth, 0, 0);
				// Example: widths 300 and 200 with spacing 100 place the items at 0 and 400, and
				// totalWidth ends at 700, including the trailing gap.
				totalWidth += item.GetComponent<RectTransform> ().rect.width + spacing;
			}
		}
		
		void removeItem (GameObject item)
		{
			_allItems.Remove (item);	
			Destroy (item);
		}
	
	}
}
