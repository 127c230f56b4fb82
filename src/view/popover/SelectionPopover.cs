/*
 * List popover that shows SelectionPopoverData rows through a recycling ItemList and reports the
 * picked row through onSelectItem before closing. Data comes from show's argument, or from
 * useNationsFlagsAsData or useLanguagesAsData called first. show then sizes the popover to the row
 * count, places it, and fills the list.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using view.common;
using System;

namespace view.popover
{
	public class SelectionPopoverData
	{
		public string title;
		public Sprite icon;
	}

	/// <summary>
	/// Row that also carries the language identifier and flag key of a localization entry.
	/// </summary>
	public class LangSelectionData : SelectionPopoverData
	{
		public string systemLanguage;
		public string flagName;
	}

	public class SelectionPopover : BasePopover, IItemListRecycleHandler
	{
		//---------------------------------------------
		public delegate void SelectItemDelegate(int selectedIndex, SelectionPopoverData data, GameObject item);
		public SelectItemDelegate onSelectItem = null;

		[HideInInspector]
		public int itemHeight;
		public ItemList list;
		public SimpleBtn listItemSample;

		[HideInInspector]
		public List<SelectionPopoverData> listData = new List<SelectionPopoverData>();
		[HideInInspector]
		public int maxHeight = 640;

		public SelectionPopover()
		{
		}

		//---------------------------------------------
		void Awake()
		{
			this.itemHeight = 130;
		}

		void OnDestroy()
		{
			this.onSelectItem = null;
			UnityEngine.GameObject.Destroy(this.listItemSample.gameObject);
		}

		public void show(Vector3 pos, List<SelectionPopoverData> dataForList = null, string selectedTitle = "")
		{
			DebugUtil.LogJS("SelectionPopover show", DebugTags.CHECK_POINT);

			if (dataForList != null)
			{
				// With no list passed, rows prepared earlier are kept.
				this.listData = dataForList;
			}

			var thisRect = this.transform.GetComponent<RectTransform>();
			// Height is rows times itemHeight, capped at maxHeight. With 130 and 640, three rows
			// give 390, and five give 650, which is capped to 640.
			if (this.itemHeight * this.listData.Count < this.maxHeight)
			{
				thisRect.sizeDelta = new Vector2(thisRect.sizeDelta.x, this.itemHeight * this.listData.Count);
			}
			else
			{
				thisRect.sizeDelta = new Vector2(thisRect.sizeDelta.x, this.maxHeight);
			}
			// Placed and clamped on screen once its height fits the list.
			base.show(pos);

			// The sample is only a template for clones, so it is hidden.
			listItemSample.gameObject.SetActive(false);

			this.list.listDelegate = this;
			this.list.colmCount = 1;
			this.list.fixedItemSize = new Vector2(0, this.itemHeight);
			this.list.showItems(0, -1);
		}

		public void useNationsFlagsAsData()
		{
			// Makes one row per cached flag sprite, titled with the sprite's name.
			var flags = CachedImages.flags.Values.ToList();
			this.listData = new List<SelectionPopoverData>();
			for (int i = 0; i < flags.Count; i++)
			{
				var data = new SelectionPopoverData();
				data.title = flags[i].name;
				data.icon = flags[i];
				this.listData.Add(data);
			}
		}

		public void useLanguagesAsData()
		{
			var langs = LocalizationManager.instance.localizationList;
			this.listData = new List<SelectionPopoverData>();
			for (int i = 0; i < langs.Length; i++)
			{
				var data = new LangSelectionData();
				data.systemLanguage = langs[i].systemLang;
				data.flagName = langs[i].flagName;
				data.title = langs[i].title;
				// The flag indexer throws KeyNotFoundException if a language's flag name is not
				// cached.
				data.icon = CachedImages.flags[langs[i].flagName];
				this.listData.Add(data);
			}
		}

		//------------------------------------------------------------
		public int getListItemCount(int listId)
		{
			return this.listData.Count;
		}

		public GameObject getListItem(int listId, int index, GameObject itemWillUpdated)
		{
			SimpleBtn item;
			// A null item means a fresh clone is needed. An existing item is rewired and refilled
			// with the row at index.
			if (itemWillUpdated == null)
			{
				item = UnityEngine.Object.Instantiate(this.listItemSample.gameObject).GetComponent<SimpleBtn>();
				item.gameObject.SetActive(true);
			}
			else
			{
				item = itemWillUpdated.GetComponent<SimpleBtn>();
				// Clearing first keeps one click listener per recycled item, bound to its current
				// index.
				item.btn.onClick.RemoveAllListeners();
				item.btn.onClick.AddListener(delegate (){
					this.onSelectItem (index, this.listData[index], item.gameObject);
					this.close ();
				});
				item.updateButtonText(this.listData[index].title);
				item.updateIconSprite(this.listData[index].icon);
				item.updateIconText(string.Empty);
			}

			return item.gameObject;
		}
	}
}
