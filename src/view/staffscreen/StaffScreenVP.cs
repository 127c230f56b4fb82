/*
 * Shows the club's staff as a five-column grid of StaffListItem copies made from a hidden sample.
 * updatePage stores the list and either refills the items already built or asks the ItemList to
 * build them, which calls back getListItemCount and getListItem. Each item is paired with the same
 * staff type one level up.
 */
using UnityEngine;
using System.Collections.Generic;

using view.common;
using model.data;

namespace view.staffscreen
{
	public class StaffScreenVP : MonoBehaviour, IViewPresenter, IItemListHandler
	{
		public ItemList staffList;
		public StaffListItem listItemSample;


		private List<Staff> _staffs;

		// Mono Funcs

		public void init()
		{
			listItemSample.gameObject.SetActive(false);

			staffList.listDelegate = this;
			staffList.colmCount = 5;
			staffList.fixedItemSize = new Vector2(380, 820);
		}

		void OnDestroy()
		{
			DebugUtil.LogJS("OnDestroy StaffMyStaffPageVP", DebugTags.CHECK_POINT);

			Destroy(listItemSample.gameObject);
		}
		
		public void updatePage(List<Staff> staffs)
		{
			_staffs = staffs;

			// The reuse path walks the existing items by position, so the new list must have at
			// least as many entries as there are items.
			var items = staffList.getAllItems();
			if(items.Count > 0)
			{
				for (int i = 0; i < items.Count; i++) 
				{
					var staffItem = items[i].GetComponent<StaffListItem>();
					staffItem.staffData = staffs[i];
					staffItem.upgradedStaffData = GameManager.instance.staffProxy.getStaffByTypeAndLevel(staffs[i].type,staffs[i].level + 1);
					staffItem.show();
				}
			} else {

				staffList.showItems(0, -1);
			}
		}
		
		// List Handler
		public int getListItemCount(int listId)
		{
			return _staffs.Count;
		}
		
		public GameObject getListItem(int listId, int index)
		{
			Staff staffData = _staffs[index];

			StaffListItem item = Instantiate(listItemSample);
			
			item.gameObject.SetActive(true);
			item.staffData = staffData;

		    item.upgradedStaffData = GameManager.instance.staffProxy.getStaffByTypeAndLevel(staffData.type, staffData.level + 1);
			item.show();

			return item.gameObject;
		}
	}
}
