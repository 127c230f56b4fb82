/*
 * Presents a club's name, logo, jersey and a list of detail rows. init must run before updatePage:
 * it hides the row template and pairs each Club field name with a translated title in two parallel
 * lists. updatePage asks the ItemList to rebuild, and the list calls back getListItemCount and
 * getListItem. Those clone the template and read each field's value by reflection.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq.Expressions;
using view.common;
using System;
using model.data;

namespace view.clubscreen
{
	public class ClubScreenVP : MonoBehaviour, IViewPresenter, IItemListHandler
	{
		public ItemList clubDetailList;
		public ClubScreenDetailListItem itemSample;
		public Button editModeBtn;
		public Button editBrandBtn;
		public ClubJersey jersey;
		public ClubLogo logo;
		public Text nameTxt;

		[HideInInspector]
		public Club clubData;
		List<string> _clubFields = new List<string>();
		List<string> _clubFieldStrings = new List<string>();

		public void init()
		{
			itemSample.gameObject.SetActive(false);

			GameManager.instance.viewManager.header.updatePageIndicator("CLUB", 0, 0);

			clubDetailList.fixedItemSize = new Vector2(0,100);
			clubDetailList.listDelegate = this;

			// The two lists match by index, so a field and its title must be added together.
			// Calling init again would add duplicate rows.
			_clubFields.Add(PropertyUtil.GetName<Club>(c => c.founded)); 
			_clubFieldStrings.Add(LocalizationManager.instance.translate("FOUNDED"));
			_clubFields.Add(PropertyUtil.GetName<Club>(c => c.nationality));
			_clubFieldStrings.Add(LocalizationManager.instance.translate("NATIONALITY"));
			_clubFields.Add(PropertyUtil.GetName<Club>(c => c.stadium));
			_clubFieldStrings.Add(LocalizationManager.instance.translate("STADIUM_NAME"));
			_clubFields.Add(PropertyUtil.GetName<Club>(c => c.manager_name));
			_clubFieldStrings.Add(LocalizationManager.instance.translate("MANAGER_NAME"));
		}

		void OnDestroy()
		{
			editModeBtn.onClick.RemoveAllListeners();
			editBrandBtn.onClick.RemoveAllListeners();

			Destroy(itemSample.gameObject);
		}

		public void updatePage(Club clubData) 
		{
			this.clubData = clubData;

			//views
			nameTxt.text = clubData.name;
			// This runs after clubData is assigned because getListItem reads clubData for every
			// row.
			clubDetailList.showItems(0,-1);
			logo.show(clubData.kit);
			jersey.show(clubData.kit, 10);
		}

		// ItemList delegate
		public int getListItemCount(int listId) 
		{
			return _clubFields.Count;

		}
		public GameObject getListItem(int listId, int index) 
		{
			ClubScreenDetailListItem item = Instantiate(itemSample);
			item.gameObject.SetActive(true);
			item.fieldName = _clubFields[index];
			item.titleTxt.text = _clubFieldStrings[index];

			Type myType = clubData.GetType();
			var field = myType.GetField(item.fieldName);

			// GetField finds only public fields, so each name added in init must be a public field
			// of Club. A null value throws here.
			item.valueTxt.text = field.GetValue(clubData).ToString();

			return item.gameObject;
		}
	}
}
