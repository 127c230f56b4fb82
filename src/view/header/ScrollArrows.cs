using System;
using UnityEngine;
using UnityEngine.UI;

namespace view.header
{
	/// <summary>
	/// A pair of page arrows. Pages are 1-based; the back arrow shows from page 2 on and the forward
	/// arrow up to the page before the last. A click reports the direction flag and the page it
	/// asks for through onNaviBtnClicked.
	/// </summary>
	public class ScrollArrows : MonoBehaviour
	{
		public Button prevBtn;
		public Button nextBtn;

		/// <summary>
		/// Arguments: the horizontal flag given to setDirectionOnly, and the requested page.
		/// </summary>
		public Action<bool, int> onNaviBtnClicked;

		private bool _isHorizontal = true;
		private int _page = 1;
		private int _pageCount = 0;

		void Awake()
		{
			prevBtn.onClick.AddListener(() => navigate(_page - 1));
			nextBtn.onClick.AddListener(() => navigate(_page + 1));
			showArrows();
		}

		void OnDestroy()
		{
			prevBtn.onClick.RemoveAllListeners();
			nextBtn.onClick.RemoveAllListeners();
			onNaviBtnClicked = null;
		}

		/// <summary>
		/// Sets the direction, the current page and the page count.
		/// </summary>
		public void setDirectionOnly(bool isHorizontal, int page, int pageCount)
		{
			_isHorizontal = isHorizontal;
			_pageCount = pageCount;
			setPage(isHorizontal, page);
		}

		/// <summary>
		/// Moves to page without reporting it, and shows the arrows that lead somewhere from there.
		/// </summary>
		public void setPage(bool isHorizontal, int page)
		{
			_isHorizontal = isHorizontal;
			_page = page;
			showArrows();
		}

		/// <summary>
		/// Hides both arrows and forgets the pages and the click handler.
		/// </summary>
		public void removeArrows()
		{
			_page = 1;
			_pageCount = 0;
			onNaviBtnClicked = null;
			showArrows();
		}

		private void navigate(int page)
		{
			if (page < 1 || page > _pageCount) {
				return;
			}
			setPage(_isHorizontal, page);
			if (onNaviBtnClicked != null) {
				onNaviBtnClicked(_isHorizontal, page);
			}
		}

		private void showArrows()
		{
			prevBtn.gameObject.SetActive(_pageCount > 1 && _page > 1);
			nextBtn.gameObject.SetActive(_pageCount > 1 && _page < _pageCount);
		}
	}
}
