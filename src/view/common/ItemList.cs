/*
 * Scroll list that lays out item GameObjects in a fixed-size grid inside its content and asks
 * listDelegate for the item count and the items. With an IItemListHandler, every item is built
 * anew each time showItems runs. With an IItemListRecycleHandler, only enough objects for the
 * viewport plus spare rows are made. FixedUpdate passes each vertical content move to
 * recycleControl, which moves objects that left the view to the other end and has the handler
 * refill them. _itemPosIndexDic holds each object's logical index, set by setItemPosition, and
 * every lookup by index goes through it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

namespace view.common
{
	public class ItemList : ScrollRect
	{
		//	内部設定
		public int id;
		/// <summary>
		/// The concrete interface chooses the mode: IItemListHandler builds every item, and
		/// IItemListRecycleHandler reuses a pool. It must be set before showItems or calcScale,
		/// which read its count.
		/// </summary>
		public IBaseItemListHandler listDelegate;
		[HideInInspector]
		public Vector2 fixedItemSize = new Vector2(0, 0);
		[HideInInspector]
		public int colmCount = 1;
		[HideInInspector]
		public bool fitContent;

		[HideInInspector]
		public int showingExtraItemMultiplyToRecycle=2;
		[HideInInspector]
		public bool pointerMoveActive;

		[HideInInspector]
		public float pointerMoveSpeed = 1;
		[HideInInspector]
		public Vector2 pointerMoveOffset = new Vector3(100, 100);

		//	アイテム管理
		List<GameObject> _allItems = new List<GameObject>();
		/// <summary>
		/// Logical index of each object, which in recycle mode differs from its position in
		/// _allItems.
		/// </summary>
		Dictionary<GameObject, int> _itemPosIndexDic = new Dictionary<GameObject, int>();
		float _lastNormalizedPos;
		/// <summary>
		/// Drag axes as set at Awake, kept so FixedUpdate can switch vertical back on after pointer
		/// scrolling turned it off.
		/// </summary>
		bool _isVertical;
		bool _isHorizontal;
		/// <summary>
		/// Kept so removeItems can stop just this coroutine.
		/// </summary>
		Coroutine _showItemCorou;
		/// <summary>
		/// Number of objects showItemsCorou makes; in recycle mode it is also the step by which
		/// recycleControl shifts an object's index.
		/// </summary>
		int _showingItemCount;
		int _itemShowCapacity;


		#region unity events

		protected override void Awake ()
		{
			base.Awake ();
			_isVertical = vertical;
			_isHorizontal = horizontal;
				
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			StopAllCoroutines ();
			listDelegate = null;
			removeItems ();
		}

		/// <summary>
		/// アイテム表示開始
		/// </summary>
		public void showItems (float waitTimeForItem = 0, float posNormalize = -1.0F)
		{
			// Stops a show still in progress, so two coroutines do not fill the same lists.
			StopAllCoroutines ();
			// Read before calcScale resizes the content, so the old position can be restored
			// afterwards.
			float oldNormalize = verticalNormalizedPosition;
			calcScale ();
			content.localPosition = Vector3.zero;
		
			// -1 keeps the earlier position, except when no items exist yet, in which case the
			// list starts at the top (1).
			if (posNormalize == -1) {
				if (getAllItems ().Count == 0) {
					verticalNormalizedPosition = 1;
				} else {
					verticalNormalizedPosition = oldNormalize;
				}
			} else {
				verticalNormalizedPosition = posNormalize;
			}
		
			// Only build-every-item mode drops the old objects; recycle mode keeps them for
			// showItemsCorou to reuse by list position.
			if (listDelegate is IItemListHandler) {
				removeItems ();
			}
		
			_showItemCorou = StartCoroutine (showItemsCorou (waitTimeForItem));
		}

		IEnumerator showItemsCorou (float waitTimeForItem)
						
		{
			if (listDelegate is IItemListRecycleHandler) {
				// Example: viewport height 500, item height 120, 2 columns gives ceil(4.17) = 5
				// rows, so 10 objects; with 2 spare rows the total is 14, capped below at the
				// list's count.
				_itemShowCapacity = Mathf.CeilToInt (GetComponent<RectTransform> ().rect.height / fixedItemSize.y) * colmCount;
				_showingItemCount = _itemShowCapacity + colmCount * showingExtraItemMultiplyToRecycle;
		
				if (_showingItemCount > listDelegate.getListItemCount (id)) {
					_showingItemCount = listDelegate.getListItemCount (id);	
				}
			} else {
				_showingItemCount = listDelegate.getListItemCount (id);	
			}
			// The baseline is taken after the content reset, so FixedUpdate does not read that
			// reset as a scroll.
			_oldPosY = content.transform.localPosition.y;
		
			if (_showingItemCount == 0) {
				yield return null;
			}
		
			for (int i = 0; i < _showingItemCount; i++) {
				GameObject oldItem = null;
				GameObject item;
				if (listDelegate is IItemListRecycleHandler) {
					// get new item
					if (i < _allItems.Count) {	
						// reuse if it is possible
						oldItem = _allItems [i];
						// The object may have been hidden by recycleControl for lying past the
						// list end.
						oldItem.SetActive (true);
					}
					item = (listDelegate as IItemListRecycleHandler).getListItem (id, i, oldItem);
				} else {
					item = (listDelegate as IItemListHandler).getListItem (id, i);
				}
				// Only new objects are inserted and delayed by waitTimeForItem; reused ones
				// already sit at list position i.
				if (oldItem == null) {
					_allItems.Insert (i, item);
					if (waitTimeForItem > 0) {
						yield return new WaitForSeconds (waitTimeForItem);
					}
				}
				setItemPosition (item, i);
			}
			// The forced pass recomputes every pooled object's index from where it now sits
			// relative to the content.
			recycleControl (0, true);
		}

		float _oldPosY;
		void FixedUpdate ()
		{
			if (pointerMoveActive) {// ポインタ位置によるスクロール
				if (_isVertical) {
					vertical = false;
					var thresholdY = pointerMoveOffset.y;// 上下の余白	
					var speed = pointerMoveSpeed;// 移動量
			
					// z of 100 is the distance from the main camera used by ScreenToWorldPoint;
					// the result is moved into the parent's space to compare with this list's
					// localPosition.
					var posPhone = Input.mousePosition;
					posPhone.z = 100.0f;
					var posPhoneScroll = transform.parent.transform.InverseTransformPoint (Camera.main.ScreenToWorldPoint (posPhone));
			
					//スクロールビューの右端と左端との間にポインタが存在したら
					if (posPhoneScroll.x > transform.localPosition.x) {
						// The list's localPosition is taken as its left and top edge, with
						// sizeDelta as its width and height.
						if (posPhoneScroll.x < transform.localPosition.x + GetComponent<RectTransform> ().sizeDelta.x) {
				
							//上端の上にポインタがあったら list 下へ
							if (transform.localPosition.y - thresholdY < posPhoneScroll.y) {
								content.transform.Translate (Vector3.down * speed); 
				
				
							//下端の下にポインタがあったら list 上へ
							} else if (transform.localPosition.y - GetComponent<RectTransform> ().sizeDelta.y + thresholdY > posPhoneScroll.y) {
								content.transform.Translate (Vector3.up * speed);	
							}
						}
					}
				}
		
				if (_isHorizontal) {	
				}
		
			} else {
				if (_isVertical) {
					vertical = true;
				}
				if (_isHorizontal) {
					horizontal = true;
				}
			}
	
			// A positive offset means the content moved up. Any y change since the last frame,
			// from drag, inertia or pointer scrolling, becomes recycleControl's direction.
			float offset = content.transform.localPosition.y - _oldPosY;
			if (Mathf.Abs (offset) > 0) {
				recycleControl (offset);	
			}
	
			_oldPosY = content.transform.localPosition.y;
				
		}

		/// <summary>
		/// アイテムを再度並べる（１アイテムでも削除・追加・順番の違う入力した場合)
		/// </summary>
		public void alignItems ()
						
		{
			// Positions follow list order, so after an insert or removal each object's index
			// becomes its list position; recycle mode then corrects indexes from the content
			// offset.
			for (int i = 0; i < _allItems.Count; i++) {
		
				setItemPosition (_allItems [i], i);
		
			}
			if (listDelegate is IItemListRecycleHandler) {
				recycleControl (0, true);
			}
		
		}

		/// <summary>
		/// アイテムを配置
		/// </summary>
		void setItemPosition (GameObject item, int index)
		{
			// Example: index 5, 2 columns, item size (100, 120) gives row 2, col 1, placed at
			// (100, -240).
			int row = Mathf.FloorToInt ((float)index / colmCount);
			int col = index % colmCount;
			Vector3 newLocalPos = Vector3.zero;
			var rtrans = item.GetComponent<RectTransform> ();
			rtrans.SetParent (content);
			// Scale and position are reset after reparenting, so the grid offset is applied in
			// content space.
			rtrans.localScale = Vector3.one;
			rtrans.localPosition = Vector3.zero;
			newLocalPos.y = row * fixedItemSize.y * -1;
			newLocalPos.x = col * fixedItemSize.x;
			rtrans.localPosition = newLocalPos;
			_itemPosIndexDic [item] = index;
					
					
		}

		/// <summary>
		/// Content全体のサイズを算出
		/// </summary>
		public void calcScale ()
						
		{
			var contentRect = content.GetComponent<RectTransform> ();
			// Example: 7 items in 2 columns need ceil(3.5) = 4 rows.
			var rowCount = Mathf.CeilToInt (listDelegate.getListItemCount (id) / (float)colmCount);
			contentRect.offsetMax = new Vector2 (colmCount * fixedItemSize.x, 0);
			contentRect.offsetMin = new Vector2 (0, rowCount * -fixedItemSize.y);	
					
			if (fitContent) {
				var localPosition = transform.GetComponent<RectTransform> ().localPosition;
				transform.GetComponent<RectTransform> ().offsetMax = contentRect.offsetMax;
				transform.GetComponent<RectTransform> ().offsetMin = contentRect.offsetMin;
				// Restored because changing the offsets also moves the rect.
				transform.GetComponent<RectTransform> ().localPosition = localPosition;
			}
					
		}

		/// <summary>
		/// 動的に生成・削除を試みる
		/// </summary>
		void recycleControl (float direction, bool absoluteUpdate = false)
		{
			if (!(listDelegate is IItemListRecycleHandler)) {
				return;
			}
		
			float localYPos;
			float localXPos;
			int newIndex;
			int colIndex;
			int rowIndex = 0;
			foreach (var item in _allItems) {
				// Objects without a recorded index, such as those removed by updateItem, are
				// skipped.
				if (!_itemPosIndexDic.ContainsKey (item)) {
					continue;
				}
				newIndex = _itemPosIndexDic [item];
		
				if (absoluteUpdate) { // 強制更新はレシピ等のcolmCount変化用
					// Example: content y 0, item y -240, height 120 gives row 2; with one column,
					// the new index is 2.
					localYPos = content.localPosition.y - item.transform.localPosition.y;
					rowIndex = Mathf.FloorToInt (localYPos / fixedItemSize.y);
					if (colmCount > 1) {	
						localXPos = content.localPosition.x + item.transform.localPosition.x;
						colIndex = Mathf.CeilToInt (localXPos / fixedItemSize.x);	
						newIndex = rowIndex * colmCount + colIndex;
					} else {
						newIndex = rowIndex;
					}
			
				} else {
			
					//経験上なのか不明だが、Content内のset地点には、下記が設定されているみたい
					//	content.localPosition.y
					//	item.transform.localPosition.y 
					localYPos = item.transform.localPosition.y + content.localPosition.y; 
					// Example: 14 pooled objects; index 0 scrolled more than one item height above
					// the top becomes 14, landing below the last pooled row.
					if (direction > 0 && localYPos > fixedItemSize.y) {
						// スクロールが下方向かつ、スクロール先のアイテムの高サイズ分を超えたら
						newIndex = _itemPosIndexDic [item] + _showingItemCount;
					} else if (direction < 0) {	// スクロールが上方向かつ
			
						// When scrolling up, an object below the viewport's bottom edge goes back
						// by the pool size, e.g. index 20 becomes 6.
						if (localYPos < GetComponent<RectTransform> ().rect.height * -1) {
							newIndex = _itemPosIndexDic [item] - _showingItemCount;
				
						}
					}
				}
		
				// Unmoved objects are neither refilled nor repositioned, except in a forced pass.
				if (!absoluteUpdate && newIndex == _itemPosIndexDic [item]) {
					continue;	
				}
		
				if (newIndex >= 0 && newIndex <= listDelegate.getListItemCount (id) - 1) {
			
					item.SetActive (true); 
			
	
					(listDelegate as IItemListRecycleHandler).getListItem (id, newIndex, item);
				} else {
					// An object whose index falls past either end of the list is hidden but still
					// moved and renumbered, so a later pass can bring it back.
					item.SetActive (false);
				}
				setItemPosition (item, newIndex);
				
			}
			
		}

		/// <summary>
		/// アイテム全部削除
		/// </summary>
		public void removeItems ()
		{
			if (_showItemCorou != null) {
				StopCoroutine (_showItemCorou);
			}
			for (int i = 0; i < _allItems.Count; i++) {
				Destroy (_allItems [i].gameObject);
			}
			// Both collections are emptied together, so the index lookups do not find destroyed
			// objects.
			_allItems.Clear ();
			_itemPosIndexDic.Clear ();
		}

		/// <summary>
		/// アイテム更新
		/// </summary>
		public void updateItem (int itemIndex)
		{
			// If no object holds itemIndex, nothing is done.
			if (getItemByIndex (itemIndex) == null) {
				return;
			}
			GameObject item;
			// Build-every-item mode replaces the object: a fresh one is fetched, the old one is
			// destroyed, and the new one is inserted at list position itemIndex before realigning.
			if (listDelegate is IItemListHandler) {
				item = (listDelegate as IItemListHandler).getListItem (id, itemIndex);
				removeItemByIndex (itemIndex);
				_allItems.Insert (itemIndex, item);
				alignItems ();
			} else {
				// Recycle mode keeps the object and has the handler refill it in place.
				item = getItemByIndex (itemIndex);
				(listDelegate as IItemListRecycleHandler).getListItem (id, itemIndex, item);
			}
			setItemPosition (item, itemIndex);
					
		}

		#endregion get/set


		/// <summary>
		/// アイテム追加
		/// </summary>
		public void addItem (GameObject item, int itemIndex = -1)
		{
			// The new object is inserted at list position itemIndex and shares that index with the
			// one already holding it until alignItems renumbers them; no positioning happens here.
			if (itemIndex > -1 && getItemByIndex (itemIndex) != null) {
				//挿入位置に指定indexが存在した場合は、同一indexに登録
				_allItems.Insert (itemIndex, item);
				_itemPosIndexDic [item] = itemIndex;
			} else {
				_allItems.Add (item);
				// Appended objects get their list position as index.
				_itemPosIndexDic [item] = _allItems.Count - 1;
			}
		}

		/// <summary>
		/// indexからitem取得
		/// </summary>
		public GameObject getItemByIndex (int itemIndex)
		{
			if (_itemPosIndexDic.ContainsValue (itemIndex)) {
				// A linear search over a copy of the pairs; if several objects share the index,
				// the first pair found is returned.
				return _itemPosIndexDic.ToList().Find (pair => pair.Value == itemIndex).Key;
			}
			return null;
		}

		/// <summary>
		/// indexからアイテム削除
		/// </summary>
		public void removeItemByIndex (int itemIndex)
		{
			removeItem (getItemByIndex (itemIndex));
		}

		/// <summary>
		/// アイテム削除
		/// </summary>
		public void removeItem (GameObject item)
		{
			// A null argument, for example from removeItemByIndex with an unused index, is
			// ignored.
			if (item == null) {
				return;	
			}
			Destroy (item.gameObject);

			_allItems.Remove (item);
			_itemPosIndexDic.Remove (item);
			// Realigning renumbers the remaining objects by list position.
			alignItems ();
		}

		/// <summary>
		/// アイテムから、インデックスを取得
		/// </summary>
		public int getIndexByItem (GameObject item)
						
		{
			// Throws KeyNotFoundException for an object that is not in the list.
			return _itemPosIndexDic [item];
		}

		/// <summary>
		/// 現在のアイテムリスト取得
		/// </summary>
		public List<GameObject> getAllItems ()
						
		{
			// Returns the live list, so caller changes affect this list directly.
			return _allItems;
		}
	
	}
}
