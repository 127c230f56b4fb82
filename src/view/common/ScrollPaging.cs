/*
 * A ScrollRect that snaps to whole pages, each one viewport in size. At the end of a drag, the
 * content position plus a bias toward the drag direction picks a page. changeCurrentPage clamps
 * that page, records the previous one, notifies onPageChanged and moves there, either instantly or
 * with a DOTween tween. calcPageCount must be rerun whenever the content or viewport size changes,
 * because the page count is cached.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace view.common
{
  public class ScrollPaging : ScrollRect
  {
    public delegate void PageChangedDelegate(int currentPage, int totalPage);

    public PageChangedDelegate onPageChanged;
    [HideInInspector]
    public float moveDuration;
    [HideInInspector]
    public float dragOffset;
    [HideInInspector]
    public int oldPageNumber;

    private float _contentSize;
    private float _scrollRectSize;
    private float _pageCount;
    private int _currPageNumber;
    private float _contentPos;
    private float _targetNormalizedPos;
    private Vector2 _mouseDragPos;

    public int currPageNumber { get { return _currPageNumber; } }
    public int pageCount { get { return (int)_pageCount; } }

    /// <summary>
    /// The page count is taken from the sizes at Awake; owners that resize the content call
    /// calcPageCount again.
    /// </summary>
    protected override void Awake()
    {
      base.Awake();

      moveDuration = 0.5f;
      dragOffset = 0.4f;
      oldPageNumber = 0;

      calcPageCount();
    }

    protected override void Start()
    {
      base.Start();
    }

    public override void OnBeginDrag(PointerEventData pointerData)
    {
      base.OnBeginDrag(pointerData);
      _mouseDragPos = pointerData.position;
    }

    public override void OnEndDrag(PointerEventData pointerData)
    {
      base.OnEndDrag(pointerData);
      
      float offset = dragOffset;
      Vector2 dif = pointerData.position - _mouseDragPos;

      if(vertical)
      {
        _contentPos = content.GetComponent<RectTransform>().localPosition.y;
        if(dif.y > 0)
          offset = dragOffset * -1;
      }
      else
      {
        _contentPos = content.GetComponent<RectTransform>().localPosition.x;
        if(dif.x > 0)
          offset = dragOffset * -1;
      }

      // Example with a 500-wide viewport and content at x = -1100: a leftward drag adds 0.4 pages,
      // so (1100 + 200) / 500 = 2.6, which rounds to page 3. A rightward drag gives (1100 - 200) /
      // 500 = 1.8, which rounds to page 2.
      float posToPage = (-_contentPos + (_scrollRectSize * offset)) / _scrollRectSize;
      int newPage = (int)Mathf.Round(posToPage);

      changeCurrentPage(newPage, false);
    }

    protected override void OnDestroy()
    {
      onPageChanged = null;
    }

    /// <summary>
    /// Clamps newPage to the range 0 to pageCount - 1, with 0 when there are no pages. The previous
    /// page is stored before listeners run, so they can compare the old and new pages.
    /// </summary>
    public void changeCurrentPage(int newPage, bool isQuick = false)
    {
      if(newPage < 0)
        newPage = 0;
      else if(_pageCount == 0)
        newPage = 0;
      else if(newPage > (_pageCount - 1))
        newPage = (int)_pageCount - 1;

      oldPageNumber = _currPageNumber;
      _currPageNumber = newPage;

      // Listeners may call changeCurrentPage again from here, which moves to that page instead.
      if(onPageChanged != null)
        onPageChanged(_currPageNumber, (int)_pageCount);

      // A single page has nowhere to scroll, so it stays at the start.
      _targetNormalizedPos = _pageCount > 1 ? (1 / (_pageCount - 1)) * _currPageNumber : 0;

      // Example: 4 pages, page 2 gives a target of (1/3) * 2 ≈ 0.667.
      if(isQuick)
      {
        if(vertical)
        {
          verticalNormalizedPosition = _targetNormalizedPos;
        }
        else
        {
          horizontalNormalizedPosition = _targetNormalizedPos;
        }
      }
      else
      {
        move();
      }
    }

    private void move()
    {
      if(vertical)
      {
        // Tweens the normalized position from its current value to the target over moveDuration
        // seconds.
        DOTween.To(() => verticalNormalizedPosition, x => verticalNormalizedPosition = x, _targetNormalizedPos, moveDuration);
      }
      else
      {
        DOTween.To(() => horizontalNormalizedPosition, x => horizontalNormalizedPosition = x, _targetNormalizedPos, moveDuration);
      }
    }

    public void calcPageCount()
    {
      if(vertical)
      {
        _scrollRectSize = gameObject.GetComponent<RectTransform>().rect.height;
        _contentSize = content.rect.height;
      }
      else
      {
        _scrollRectSize = gameObject.GetComponent<RectTransform>().rect.width;
        _contentSize = content.rect.width;
      }

      // Mathf.Round rounds a half to the even number, so content 1250 over a viewport of 500 gives
      // 2.5 and then 2 pages.
      _pageCount = Mathf.Round(_contentSize / _scrollRectSize);
    }
  }
}
