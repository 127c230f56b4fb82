/*
 * Lists the store items of one resource type in a grid and shows the club's current balance of
 * that resource. The popup calls init once with the type, which loads the items and sets the title
 * and icon, and calls updatePage on each refresh, which reads the balance from the club and
 * rebuilds the list. Each built row passes its buy click to onBuyStoreItem together with the row
 * itself, so the owner can read the row's data and product.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using view.common;
using model;
using model.data;

namespace view.popup.store
{
	public class StoreListPageVP : MonoBehaviour, IItemListHandler
	{
		public delegate void BuyStoreItemDelegate(StoreListItem item);
		public BuyStoreItemDelegate onBuyStoreItem;

		/// <summary>
		/// Items of currentListItemType, loaded from the store proxy once in init; the list count
		/// and each row's data come from here.
		/// </summary>
		[HideInInspector] public List<StoreItem> storeItemDataList;
		[HideInInspector] public StoreItemType currentListItemType;

		public StoreListItem sampleItem;
		public ItemList itemList;

		public Text descTxt, balanceTxt;
		public Image storeBundleTypeImg;
		public Sprite tokenSp, moneySp, healthSp, moraleSp, conditionSp;

		string _currency = string.Empty;

		/// <summary>
		/// Shows the items of one type in a four-column grid, with that type's name and icon.
		/// </summary>
		public void init(StoreItemType type)
		{
			currentListItemType = type;
			storeItemDataList = GameManager.instance.storeProxy.getStoreItemsByType (type);

			sampleItem.gameObject.SetActive (false);
			itemList.listDelegate = this;
			itemList.colmCount = 4;
			// Rows are 340 by 500 units, four per row.
			itemList.fixedItemSize = new Vector2 (340, 500);

			// The resource's name ("TOKEN", "MONEY", "HEALTH", "MORALE", "CONDITION") is the
			// translation key of the currency in the balance and of the description.
			_currency = type.ToString ().ToUpper ();
			descTxt.text = _currency.Translate ();
			switch (type)
			{
			case StoreItemType.Token:
				storeBundleTypeImg.sprite = tokenSp;
				break;
			case StoreItemType.Money:
				storeBundleTypeImg.sprite = moneySp;
				break;
			case StoreItemType.Health:
				storeBundleTypeImg.sprite = healthSp;
				break;
			case StoreItemType.Morale:
				storeBundleTypeImg.sprite = moraleSp;
				break;
			case StoreItemType.Condition:
				storeBundleTypeImg.sprite = conditionSp;
				break;
			}
		}

		void OnDestroy()
		{
			onBuyStoreItem = null;
			GameObject.Destroy (sampleItem.gameObject);
		}

		public void updatePage()
		{
			int balance = 0;
			// Each type reads its matching field on the player's club; a type not listed here
			// leaves the balance at 0.
			switch (currentListItemType)
			{
			case StoreItemType.Money:
				balance = GameManager.instance.clubProxy.myClub.money;
				break;

			case StoreItemType.Morale:
				balance = GameManager.instance.clubProxy.myClub.morale;
				break;

			case StoreItemType.Condition:
				balance = GameManager.instance.clubProxy.myClub.condition;
				break;

			case StoreItemType.Token:
				balance = GameManager.instance.clubProxy.myClub.token;
				break;

			case StoreItemType.Health:
				balance = GameManager.instance.clubProxy.myClub.health;
				break;
			}

			// _currency is the currency key init set for this page's type.
			balanceTxt.text = "STORE_BALANCE".Translate( balance.ToString().ToFormatedDigit() , _currency.Translate() );
			// Rebuilds the rows from the list loaded in init, so each row redoes its price and
			// campaign state.
			itemList.showItems (0.05f, 1f);
		}

		#region ItemListHandler
		public int getListItemCount(int listId)
		{
			return storeItemDataList.Count;
		}

		public GameObject getListItem(int listId, int index)
		{
			// Clone of the hidden sample; index and data must be set before show, which uses both.
			StoreListItem go = GameObject.Instantiate (sampleItem) as StoreListItem;
			go.gameObject.SetActive (true);

			go.index = index;
			go.storeItemData = this.storeItemDataList [go.index];

			// The handler is read at click time, so onBuyStoreItem must be assigned before a row's
			// buy button is pressed.
			go.buyBtn.onClick.AddListener (() => onBuyStoreItem (go));

			go.show ();
			return go.gameObject;
		}
		#endregion
	}
}
