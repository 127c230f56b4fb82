/*
 * Shows a team's fixtures in a recycling list, ordered by match time. init hides the template row
 * and registers this page as the list delegate. updatePage stores the sorted fixtures and the
 * team, then asks the list to redraw. The list then calls back getListItemCount and getListItem.
 * Those callbacks read the stored fixtures, so updatePage must run before the list asks for items.
 */
namespace view.popup.teamdetail
{
    using controller.popup;
    using model.data;
    using model.data.league;
    using model.data.team;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using view.common;

    public class TeamDetailFixturePageVP : MonoBehaviour, IViewPresenter, IItemListRecycleHandler, IBaseItemListHandler
    {
        public ItemList fixtureList;
        public FixtureListItem fixtureListItemSample;
        private List<Fixture> _fixtures;
        private Team _team;

        private void OnDestroy()
        {
            // The template row is owned by this page and goes with it.
            UnityEngine.Object.Destroy(this.fixtureListItemSample.gameObject);
        }

        public void init()
        {
            // The template stays hidden; only its clones are shown.
            this.fixtureListItemSample.gameObject.SetActive(false);
            this.initLists();
        }

        private void initLists()
        {
            this.fixtureList.listDelegate = this;
            // Rows have a fixed height of 140; the width given is 0.
            this.fixtureList.fixedItemSize = new Vector2(0f, 140f);
        }

        public void updatePage(List<Fixture> fixtures, Team team)
        {
            // Sorts by match_time ascending; LINQ's orderby is stable, so fixtures with equal
            // times keep their incoming order. The incoming list itself is not reordered.
            this._fixtures = (from fix in fixtures orderby fix.match_time select fix).ToList();
            this._team = team;
            this.fixtureList.showItems(0.05f, -1f);
        }

        public int getListItemCount(int listId)
        {
            return this._fixtures.Count;
        }

        public GameObject getListItem(int listId, int index, GameObject itemWillUpdated)
        {
            Fixture fixture = this._fixtures[index];
            FixtureListItem fixtureItem = null;
            // A new row is only cloned and activated here. When the list passes back an existing
            // row, that row is filled with the fixture at index and the stored team.
            if (itemWillUpdated == null)
            {
                fixtureItem = UnityEngine.Object.Instantiate(this.fixtureListItemSample);
                fixtureItem.gameObject.SetActive(true);
            }
            else
            {
                fixtureItem = itemWillUpdated.GetComponent<FixtureListItem>();
                fixtureItem.fixture = fixture;
                fixtureItem.team = this._team;
                fixtureItem.show();
            }
            return fixtureItem.gameObject;
        }
    }
}
