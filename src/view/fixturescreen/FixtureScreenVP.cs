/*
 * Presents a team's fixtures in a recycling list sorted by match time, and finds the rows that
 * other callers want to highlight. updatePage sorts and stores the fixtures, then shows the list
 * scrolled near the first fixture with status 0. The list pulls its rows through getListItemCount
 * and getListItem. getNextMatch, getPrevMatches and getNextMatches scroll the list and return the
 * viewport bounds of the rows they pick, so they need updatePage to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using model.data.team;
using model.data.league;
using view.popup;
using view.popup.teamdetail;
using view.common;

namespace view.fixturescreen
{
    public class FixtureScreenVP : MonoBehaviour, IViewPresenter, IItemListRecycleHandler
    {
        public ItemList fixtureList;
        public FixtureListItem fixtureListItemSample;

        private List<Fixture> _fixtures;
        private Team _team;

        public void init()
        {
            // The template stays hidden; only the clones made in getListItem are activated.
            fixtureListItemSample.gameObject.SetActive(false);
            fixtureList.listDelegate = this;
            fixtureList.fixedItemSize = new Vector2(0f,130f);
        }

        private void OnDestroy()
        {
            UnityEngine.Object.Destroy(fixtureListItemSample.gameObject);
        }

        /// <summary>
        /// This returns the first fixture with status 0, in match-time order.
        /// </summary>
        public bool getNextMatch(out MinMax2 mm, out string date)
        {
            for (int n=_fixtures.Count, i=0; i<n; ++i)
            {
                var fix = _fixtures[i];
                if (0 == fix.status)
                {
                    // Row i maps to scroll position 1 - i/n. For example, with n = 10 and i = 3
                    // the list moves to 0.7, which brings the row into view before its bounds are
                    // read.
                    fixtureList.moveTo(1.0f - ((float)i/(float)n));
                    date = ExtensionMethods.ConvertFromUnixTimestamp(DateTime.Now, fix.match_time).ToShortTimeString();
                    mm = fixtureList.getItemByIndex(i).GetComponent<RectTransform>().toViewport();
                    return true;
                }
            }
            date = string.Empty;
            mm = new MinMax2();
            return false;
        }

        /// <summary>
        /// Finds the first run of consecutive status-2 fixtures, from index i to the last index j
        /// after the decrement. The search succeeds only when the run holds at least max rows, and
        /// j is then trimmed so exactly max rows are framed. Example: statuses 2,2,2,2,2,0 with max
        /// 4 give i = 0 and j = 4, so j - i = 4 &gt;= 3 and j becomes 3, framing rows 0 to 3.
        /// </summary>
        public bool getPrevMatches(out MinMax2 mm, int max = 4 /* 4 row(s) */)
        {
            int n = _fixtures.Count;
            int i=0;
            while (i<n && 2 != _fixtures[i].status)
            {
                ++i;
            }
            int j=i+1;
            while (j<n && 2 == _fixtures[j].status)
            {
                ++j;
            }
            --j;
            // If no fixture has status 2, i equals n, j ends at n, and the check fails.
            if (i<n && j<n && (j-i) >= (max-1))
            {
                j = i + (max-1);
                // Position 1.0 is row 0 under the 1 - i/n mapping, so the list scrolls to its
                // start before the rows are measured.
                fixtureList.moveTo(1.0f);
                meow.note(String.Format("fix prev {0} {1} {2}", i,j,n));
                GameObject firstItem = fixtureList.getItemByIndex(i);
                GameObject lastItem = fixtureList.getItemByIndex(j);
                // If either row or its RectTransform is missing, control falls through to the
                // empty result and false.
                if (null != firstItem && null != lastItem)
                {
                    RectTransform first = firstItem.GetComponent<RectTransform>();
                    RectTransform last = lastItem.GetComponent<RectTransform>();
                    if (null != first && null != last)
                    {
                        // The box runs from the first row's max to the last row's min, so it
                        // covers the whole block of rows.
                        mm.max = first.toViewport().max;
                        mm.min = last.toViewport().min;
                        return true;
                    }
                }
            }
            mm = new MinMax2();
            return false;
        }

        /// <summary>
        /// This uses the same scan as getPrevMatches, but over the first run of status-0 fixtures,
        /// and it scrolls to the midpoint of the framed rows. Example: n = 10 and a run starting at
        /// i = 4 with max 4 give j = 7 and position 1 - 0.5 * 11 / 10 = 0.45.
        /// </summary>
        public bool getNextMatches(out MinMax2 mm, int max = 4 /* 4 row(s) */)
        {
            int n = _fixtures.Count;
            int i=0;
            while (i<n && 0 != _fixtures[i].status)
            {
                ++i;
            }
            int j=i+1;
            while (j<n && 0 == _fixtures[j].status)
            {
                ++j;
            }
            --j;
            if (i<n && j<n && (j-i) >= (max-1))
            {
                j = i + (max-1);
                fixtureList.moveTo(1.0f - 0.5f*(j+i)/n);
                meow.note(String.Format("fix next {0} {1} {2}", i,j,n));
                GameObject firstItem = fixtureList.getItemByIndex(i);
                GameObject lastItem = fixtureList.getItemByIndex(j);
                if (null != firstItem && null != lastItem)
                {
                    RectTransform first = firstItem.GetComponent<RectTransform>();
                    RectTransform last = lastItem.GetComponent<RectTransform>();
                    if (null != first && null != last)
                    {
                        mm.max = first.toViewport().max;
                        mm.min = last.toViewport().min;
                        return true;
                    }
                }
            }
            mm = new MinMax2();
            return false;
        }

        public void updatePage(List<Fixture> fixtures, Team team)
        {
            // The sorted order sets the indices that every row lookup and scroll position here
            // relies on.
            _fixtures = fixtures.OrderBy(fix=>fix.match_time).ToList();
            _team = team;
            // scroll to last output card
            float alpha = -1.0f;
            for (int n=_fixtures.Count, i=0; i<n; ++i)
            {
                if (0 == _fixtures[i].status)
                {
                    // The list opens two rows before the first status-0 fixture. With 10 fixtures
                    // and the first at index 5, alpha is 0.3 and the position is 0.7. If no
                    // fixture has status 0, alpha stays -1 and the position passed is 2.0. Indices
                    // 0 and 1 also give positions above 1.0.
                    alpha = (float)(i-2) / (float)_fixtures.Count;
                    break;
                }
            }
            fixtureList.showItems(0.0f, 1.0f - alpha);
        }

        public int getListItemCount (int listId)
        {
            return _fixtures.Count;
        }

        /// <summary>
        /// A null itemWillUpdated makes a fresh clone of the template, which is activated and
        /// returned. A recycled row instead gets the fixture and team at this index and is redrawn
        /// with show.
        /// </summary>
        public GameObject getListItem (int listId, int index, GameObject itemWillUpdated)
        {
            Fixture fixture = _fixtures[index];
            FixtureListItem item;
            if(itemWillUpdated == null)
            {
                item = UnityEngine.Object.Instantiate(fixtureListItemSample);
                item.gameObject.SetActive(true);
            }
            else
            {
                item = itemWillUpdated.GetComponent<FixtureListItem>();
                item.fixture = fixture;
                item.team = _team;
                item.show();
            }
            return item.gameObject;
        }
    }
}
