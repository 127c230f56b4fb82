/*
 * Draws one mark per page by cloning a hidden template button and shows the current page as the
 * one interactable mark. Setting pageCount rebuilds the marks with none lit, so page must be set
 * afterwards to light one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace view.common
{
	public class PageIndicator : MonoBehaviour
	{
		public Button	pageTabSampleButton;
		public float	pageTabWidth;
		public int alignType;
		
		int				_pageCount = 0;
		int				_page = 0;
		List<Button>	_pageTabs = new List<Button>();
		
		void Start() {
			// The template stays hidden; only its clones are shown.
			pageTabSampleButton.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// ページ数反映
		/// </summary>
		public int pageCount {
			set {
				updatePageCount(value);
			}
			get {
				return _pageCount;
			}
		}
		
		/// <summary>
		/// ページ反映
		/// </summary>
		public int page {
			set {
				changePage(value);
			}
			get {
				return _page;
			}
		}
		
		/// <summary>
		/// ページ数変更
		/// </summary>
		void updatePageCount(int pageCount) {
			_pageCount = pageCount;
			// The new marks are all off, so no earlier page is held.
			_page = 0;
			
			// 既存のページ記号削除
			for (int i = 0; i < _pageTabs.Count; i++) {
				Destroy(_pageTabs[i].gameObject);
			}
			_pageTabs.Clear();
			
			float leftX = 0;
			// 0 aligns the marks left, 1 centers them, and 2 aligns them right. Example: width
			// 300, mark width 40 and 5 pages centered gives leftX 50 and marks at 50, 90, 130,
			// 170, 210.
			switch (alignType) {
			case 0:
				leftX = 0;
				break;
			case 1:
				leftX = (gameObject.GetComponent<RectTransform> ().rect.width - pageTabWidth * _pageCount) / 2;
				break;
			case 2:
				leftX = gameObject.GetComponent<RectTransform> ().rect.width - pageTabWidth * _pageCount;
				break;
			}
			
			
			// ページ記号生成
			for (int i = 0; i < _pageCount; i++) {
				// 生成
				Button tabButton = Instantiate(pageTabSampleButton);
				
				// 表示位置変更
				tabButton.transform.SetParent(gameObject.transform);
				tabButton.transform.localPosition = Vector3.zero;
				
				tabButton.transform.localScale = Vector3.one;
				tabButton.transform.localPosition = new Vector3(pageTabWidth * i + leftX, 0, 0);
				
				// 表示
				tabButton.gameObject.SetActive(true);
				// Every new mark starts off; changePage lights one.
				tabButton.interactable = false;
				
				// ページリストに記憶
				_pageTabs.Add(tabButton);
			}
		}
		
		/// <summary>
		/// ページ変更
		/// </summary>
		void changePage(int newPage) {
			// Out-of-range pages are ignored.
			if (_pageTabs.Count == 0 || _page >= _pageTabs.Count || newPage >= _pageTabs.Count) {return;}
			
			// The old mark is turned off before the new one is lit, so setting the same page again
			// leaves it lit.
			_pageTabs[_page].interactable = false;
			
			_pageTabs[newPage].interactable = true;
			
			
			// 現ページ更新
			_page = newPage;
		}
	}
}
