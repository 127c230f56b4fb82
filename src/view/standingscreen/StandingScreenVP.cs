/*
 * Shows the league table as a one-column recycled list sorted by each standing's order field,
 * numbering rows from 1. getMyTeamIndex finds the player's current team, scrolls the list to it
 * and returns its index.
 */
using UnityEngine;
using System.Collections.Generic;
using model.data;
using view.common;
using model.data.league;
using System.Linq;

namespace view.standingscreen
{
	public class StandingScreenVP : MonoBehaviour, IViewPresenter, IItemListRecycleHandler
	{
		public ItemList teamList;
		public StandingListItem listItemSample;
		
		private List<Standing> _standings;

		// Mono Funcs

		public void init()
		{
			listItemSample.gameObject.SetActive(false);
			
			teamList.listDelegate = this;
			teamList.colmCount = 1;
			teamList.fixedItemSize = new Vector2(0, 130);
		}
		
		void OnDestroy()
		{
			Destroy(listItemSample.gameObject);
		}

		public int getMyTeamIndex(out Standing standing)
		{
			var currentTeamId = GameManager.instance.teamProxy.myCurrentTeam.id;
			
			standing = null;
			for (int i = 0; i < _standings.Count; i++) 
			{
				standing = _standings[i];
				
				if(currentTeamId == standing.team)
				{
					// The scroll position is 1 minus the row fraction: row 5 of 20 gives 0.75. If
					// the team is absent, 0 is returned and standing holds the last row checked,
					// or null for an empty table.
					meow.moveTo(teamList, 1 - (float)i/(float)_standings.Count, -1);
					return i;
				}
			}
			return 0;
		}

		public int getStandingsCount()
		{
			return _standings.Count;
		}

		// IItemListHandler
		public int getListItemCount(int listId)
		{
			return _standings.Count;
		}

		public GameObject getListItem(int listId, int index, GameObject itemWillUpdated)
		{
			Standing standingData = _standings[index];

			StandingListItem item;
			// Row data is assigned only on the itemWillUpdated path; a new instance is returned
			// without standing data.
			if(itemWillUpdated == null)
			{
				item = Instantiate(listItemSample);
				item.gameObject.SetActive(true);
			}
			else
			{
				item = itemWillUpdated.GetComponent<StandingListItem>();
				item.standing = standingData;
				item.standingNo = index + 1;
				item.show();
			}
			return item.gameObject;
		}

		public void updatePage(List<Standing> standings)
		{
			// OrderBy with ToList builds a new list, so the caller's list keeps its own order.
			_standings = standings.OrderBy(s => s.order).ToList();
			teamList.showItems(0f, -1f);			
		}
	}
}
