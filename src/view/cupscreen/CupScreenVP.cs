/*
 * Cup screen presenter holding a paged scroll view with a group page and a knockout round page.
 * init sets up both pages and subscribes to page changes. updatePage sizes the scroll content from
 * the round count and whether groups exist. onPageChanged then steers paging so the view rests
 * only on the group page or the round page, and updates the header indicator and the find-me
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

using model.data.league;

namespace view.cupscreen
{
  /// <summary>
  /// Pairs a group id with its fixtures.
  /// </summary>
  public class Group
  {
    public int id;
    public List<Fixture> fixtures = new List<Fixture>();
  }

  public class CupScreenVP : MonoBehaviour, IViewPresenter {

    [HideInInspector]
    public bool isInited;

    public common.ScrollPaging pageView;
    public GroupPageVP groupPage;
    public RoundPageVP roundPage;
    public Button findMeBtn;

    /// <summary>
    /// Set by updatePage; when it is 0, no group page is shown.
    /// </summary>
    private int _groupsCount;

    /// <summary>
    /// Sets up both pages, then follows the page view and the find-me button.
    /// </summary>
    public void init()
    {
      groupPage.init();
      roundPage.init();
      pageView.onPageChanged += onPageChanged;
      findMeBtn.onClick.AddListener(findMeHandler);
      isInited = true;
    }

    private void OnDestroy()
    {
      findMeBtn.onClick.RemoveAllListeners();
    }

    private void onPageChanged(int currPage, int totalPage)
    {
      // With groups, page 0 is the group page and page 3 starts the rounds. Reaching page 1 snaps
      // back to 0. Reaching page 2 jumps to 3 when coming from the left and to 0 when coming from
      // the right. The nested changeCurrentPage calls this method again, with 0 or 3.
      if(_groupsCount > 0)
      {
        if(currPage == 0)
        {
          GameManager.instance.viewManager.header.updatePageIndicator("GROUPS", 0, 2);
        }
        else if(currPage == 1)
        {
          pageView.changeCurrentPage(0);
          findMeBtn.gameObject.SetActive(false);
          GameManager.instance.viewManager.header.updatePageIndicator("GROUPS", 0, 2);
        }
        else if(pageView.oldPageNumber < 2 && currPage == 2) // Left to Right
        {
          pageView.changeCurrentPage(3);   
          findMeBtn.gameObject.SetActive(true);
          GameManager.instance.viewManager.header.updatePageIndicator("ROUNDS", 1, 2);
        }
        else if(pageView.oldPageNumber > 2 && currPage == 2) // Right to Left
        {
          pageView.changeCurrentPage(0);
          findMeBtn.gameObject.SetActive(false);
          GameManager.instance.viewManager.header.updatePageIndicator("GROUPS", 0, 2);
        }
      }
      else
      {
        // Without groups the header shows a single rounds page.
        GameManager.instance.viewManager.header.updatePageIndicator("ROUNDS", 0, 1);
      }
    }

    public void updatePage(Dictionary<int, List<Fixture>> rounds, int groupsCount)
		{
      _groupsCount = groupsCount;

			Vector2 size = pageView.content.sizeDelta;

      if(_groupsCount > 0)
      {
        // The group page takes one canvas width of content.
        size.x = GameManager.instance.viewManager.mainCanvas.GetComponent<RectTransform>().rect.width;
        findMeBtn.gameObject.SetActive(false);
      }
      else
      {
        size.x = 0f;
        // With no group page, the round page is moved to the left edge of the content.
        roundPage.transform.localPosition = new Vector3(0, roundPage.transform.localPosition.y, roundPage.transform.localPosition.z);
      }

      int offset = 128;

			// Example: canvas width 1080, 5 rounds and itemWidth 300 give 1080 + 4 × 300 - 128 =
			// 2152.
			size.x += ((rounds.Count - 1) * roundPage.itemWidth) - offset;
			pageView.content.sizeDelta = size;
			// The content size has changed, so the page count is taken again before the current
			// page is re-applied.
			pageView.calcPageCount();
			// Re-applies the current page so it is clamped to the new page count.
			pageView.changeCurrentPage(pageView.currPageNumber);
		}

    /// <summary>
    /// The find-me button hands over to the round page's findMe.
    /// </summary>
    private void findMeHandler()
    {
      roundPage.findMe();
    }
  }
}
