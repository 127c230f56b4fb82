/*
 * Shows a cup's group stage: a dropdown in the shared header picks a group, and a standings list
 * and a two-column fixture list show that group. init hides the row templates, registers this
 * class as delegate of both ItemLists under ids 0 and 1, and binds the header dropdown button to a
 * selection popover. updatePage, called after init, builds one dropdown entry per group, starts on
 * the group holding the player's club and calls onGroupChanged. onGroupChanged fills
 * _selectedGroup and _standings, which getListItemCount and getListItem read when the lists call
 * back during showItems.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using model.data.league;
using view.popover;
using view.standingscreen;
using view.header;
using view.common;

namespace view.cupscreen {
	/**
	 * @description for Classic Cup type design, shows group stage standings and fixture.
	 */	

	public class GroupPageVP : MonoBehaviour, IViewPresenter, IItemListHandler, IBaseItemListHandler {
		/// <summary>
		/// Templates hidden in init, cloned for every row by getListItem and destroyed together
		/// with this component.
		/// </summary>
		public StandingListItem standingItemSample;
		public CupFixtureListItem fixtureItemSample;
		public ItemList standingList;
		public ItemList fixtureList;
		[HideInInspector]
		public Button dropdownBtn;
		[HideInInspector]
		public Text dropdownTitleTxt;

		private Dictionary<int, Group> _groups;
		private List<SelectionPopoverData> _groupDataList = new List<SelectionPopoverData>();
		private Group _selectedGroup;
		private List<Standing> _standings;

		#region IViewPresenter
		public void init() {
			standingItemSample.gameObject.SetActive(false);
			fixtureItemSample.gameObject.SetActive(false);

			// The id is how getListItemCount and getListItem tell which list is asking: 0 for
			// standings, 1 for fixtures.
			standingList.id = 0;
			standingList.listDelegate = this;
			standingList.fixedItemSize = new Vector2(0, 130);

			fixtureList.id = 1;
			fixtureList.listDelegate = this;
			fixtureList.fixedItemSize = new Vector2(800, 250);
			fixtureList.colmCount = 2;

			dropdownBtn = GameManager.instance.viewManager.header.view.dropdownTitleBtn;
			dropdownTitleTxt = GameManager.instance.viewManager.header.view.dropdownTitleTxt;
			// The header button is shared, so listeners added earlier are dropped first; otherwise
			// one click would run each of them.
			dropdownBtn.onClick.RemoveAllListeners();
			dropdownBtn.onClick.AddListener(() => {
				DebugUtil.LogJS("GroupPageVP dropDownBtnClicked", DebugTags.CHECK_POINT);
				var popup = BasePopover.create(PopoverType.SELECTION_POPOVER) as SelectionPopover;
				// The popover's row index is used as the group key, which works because
				// _groupDataList is built in key order 0..Count-1.
				popup.onSelectItem = (int selectedIndex, SelectionPopoverData data, GameObject item) => {
					onGroupChanged(selectedIndex);
				};
				popup.show(dropdownBtn.transform.position, _groupDataList, string.Empty);
			});
		}
		#endregion

		void OnDestroy () {
			Destroy(standingItemSample.gameObject);
			Destroy(fixtureItemSample.gameObject);
		}

		public void updatePage(Dictionary<int, Group> groups) {
			_groups = groups;
			// With no groups nothing is touched, so header, dropdown and both lists keep whatever
			// they showed before.
			if (_groups.Count > 0) {
				GameManager.instance.viewManager.header.view.changePanels(HeaderLeftPanelTypes.leftDropDownPanel,
					HeaderRightPanelTypes.rightStatPanel);

				// Groups are labelled by index, 0 as A, 1 as B and so on, so _groups is expected
				// to use keys 0..Count-1.
				_groupDataList.Clear();
				for (int i = 0; i < _groups.Count; i++) {
					var item = new SelectionPopoverData();
					item.title = "GROUP".Translate()+ " " + (char)('A' + i);
					_groupDataList.Add(item);
				}

				// getMyTeamGroupIndex returns 0 when the club is in no group, so group A is the
				// fallback.
				int startGroupIndex = getMyTeamGroupIndex();
				dropdownTitleTxt.text = _groupDataList[startGroupIndex].title;
				onGroupChanged(startGroupIndex);
			}
		}

		#region IItemListHandler
		public int getListItemCount(int listId) {
			if (listId == 0) {
				// _standings stays null until onGroupChanged has run, so the lists must not ask
				// for counts before updatePage got at least one group.
				return _standings.Count;
			} else if (listId == 1) {
				// One item per fixture; the two-column list puts two fixtures on each row.
				return _selectedGroup.fixtures.Count;
			}
			return 0;
		}

		public GameObject getListItem(int listId, int index) {
			GameObject listItem = null;

			if (listId == 0) {
				listItem = Instantiate(standingItemSample).gameObject;
				listItem.gameObject.SetActive(true);
				// Rank is 1-based: index 0 shows 1.
				listItem.GetComponent<StandingListItem>().standingNo = index + 1;
				listItem.GetComponent<StandingListItem>().standing = _standings[index];
				listItem.GetComponent<StandingListItem>().show();
			} else if (listId == 1) {
				listItem = Instantiate(fixtureItemSample).gameObject;
				listItem.SetActive(true);
				listItem.GetComponent<CupFixtureListItem>().fixture = _selectedGroup.fixtures[index];
				listItem.GetComponent<CupFixtureListItem>().show();

				// Fixtures at odd indexes (1, 3, 5...) have day and month hidden, so in each pair
				// only the first one shows its date.
				if (index % 2 == 1) {
					listItem.GetComponent<CupFixtureListItem>().dayTxt.gameObject.SetActive(false);
					listItem.GetComponent<CupFixtureListItem>().monthTxt.gameObject.SetActive(false);
				}
			}

			return listItem;
		}
		#endregion

		private void onGroupChanged(int groupIndex) {
			_selectedGroup = _groups[groupIndex];

			// Standings
			_standings = GameManager.instance.standingProxy.getStandingsByGroupId(_selectedGroup.id, _selectedGroup.fixtures[0].league).Values.ToList();
			// Standings are looked up by group id and the league of the group's first fixture, so
			// each group needs a fixture. Sorting is by points, then goal difference, both
			// descending; e.g. 7 pts +3 comes before 7 pts +1, and full ties keep the proxy's
			// order because LINQ ordering is stable.
			_standings = _standings.OrderByDescending(item => item.points).ThenByDescending(item => item.goaldifference).ToList();

			// Sort fixtures by day
			_selectedGroup.fixtures = _selectedGroup.fixtures.OrderBy(item => item.match_time).ToList();
			// Standings and the time-sorted fixtures, written back onto the shared Group, must be
			// ready here, because showItems calls back into getListItemCount and getListItem.
			standingList.showItems(0.1f);
			fixtureList.showItems(0.1f);

			dropdownTitleTxt.text = _groupDataList[groupIndex].title;
		}

		/// <summary>
		/// Scans groups by key 0..Count-1 and returns the first whose standings contain a team with
		/// the current team's club_id; the comparison is on club_id, not team id.
		/// </summary>
		private int getMyTeamGroupIndex(){
			List<Standing> groupStandings;
			for (int i = 0; i < _groups.Count; i++) {
				groupStandings = GameManager.instance.standingProxy.getStandingsByGroupId(_groups[i].id, _groups[i].fixtures[0].league).Values.ToList();

				for (int j = 0; j < groupStandings.Count; j++) {
					if (groupStandings[j].teamObj.club_id == GameManager.instance.teamProxy.myCurrentTeam.club_id) {
						return i;
					}
				}
			}
			return 0;
		}
	}
}
