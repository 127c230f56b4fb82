/*
 * Hosts the store popup: an overview page and five list pages form pages 0 to 5 of a ScrollPaging
 * view, with one toggle per page. init sets up every page and links toggles and paging in both
 * directions. Selecting a toggle moves the page view, and each page change reported through
 * onPageChanged selects the matching toggle and disables it so the active tab can't be clicked.
 * updatePage refreshes all pages and must follow init, because the list pages need their type set
 * first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using model;
using model.data;
using view.common;

namespace view.popup.store
{
	public class StorePopupVP : MonoBehaviour 
	{
		[HideInInspector] public Button closeBtn;
		[HideInInspector] public List<Toggle> menuBtns;
		public PopupBack popupBack;
		public StoreOverviewPageVP overviewPage;
		public StoreListPageVP listPageToken;
		public StoreListPageVP listPageMoney, listPageHealth, listPageMorale, listPageCondition;

		public Toggle storeBtn, tokenBtn, moneyBtn, healthBtn, moraleBtn, conditionBtn;
		public ScrollPaging pageView;

		void Awake()
		{
			// closeBtn is taken from the popup background in Awake, so it exists before init;
			// OnDestroy clears its listeners.
			closeBtn = popupBack.closeBtn;
		}

		public void init()
		{
			overviewPage.init ();			
			listPageToken.init (StoreItemType.Token);
			listPageMoney.init (StoreItemType.Money);
			listPageHealth.init (StoreItemType.Health);
			listPageMorale.init (StoreItemType.Morale);
			listPageCondition.init (StoreItemType.Condition);

			// Holds every toggle for the loops that reset interactability and remove listeners.
			menuBtns = new List<Toggle>();
			menuBtns.Add (storeBtn);
			menuBtns.Add (tokenBtn);
			menuBtns.Add (moneyBtn);
			menuBtns.Add (healthBtn);
			menuBtns.Add (moraleBtn);
			menuBtns.Add (conditionBtn);

			pageView.onPageChanged += changeMenuByPage;
			storeBtn.onValueChanged.AddListener (delegate(bool selected) {
				// Deselection also fires this event, with false; only a selection moves the page.
				if( selected == false ) return ;
				pageView.changeCurrentPage (0, false);
			});
			tokenBtn.onValueChanged.AddListener (delegate(bool selected) {
				if( selected == false ) return ;
				pageView.changeCurrentPage (1, false);
			});
			moneyBtn.onValueChanged.AddListener (delegate(bool selected) {
				if( selected == false ) return ;
				pageView.changeCurrentPage (2, false);
			});
			healthBtn.onValueChanged.AddListener (delegate(bool selected) {
				if( selected == false ) return ;
				pageView.changeCurrentPage (3, false);
			});
			moraleBtn.onValueChanged.AddListener (delegate(bool selected) {
				if( selected == false ) return ;
				pageView.changeCurrentPage (4, false);
			});
			conditionBtn.onValueChanged.AddListener (delegate(bool selected) {
				if( selected == false ) return ;
				pageView.changeCurrentPage (5, false);
			});
		}

		void OnDestroy()
		{
			for (int i = 0; i < menuBtns.Count; i++) {
				menuBtns [i].onValueChanged.RemoveAllListeners ();
			}
			closeBtn.onClick.RemoveAllListeners ();
		}

		public void updatePage()
		{
			listPageToken.updatePage ();
			listPageMoney.updatePage ();
			listPageHealth.updatePage ();
			listPageMorale.updatePage ();
			listPageCondition.updatePage ();
			overviewPage.updatePage ();			
		}

		void changeMenuByPage(int page, int totalPage)
		{
			// Re-enables every tab before disabling the one for the new page.
			for (int i = 0; i < menuBtns.Count; i++) {
				menuBtns [i].interactable = true;
			}

			Toggle targetBtn = null;
			// Page index maps to the toggle in the same order as the pages: 0 overview, 1 token, 2
			// money, 3 health, 4 morale, 5 condition.
			switch (page) {
			case 0 : targetBtn = storeBtn;
				break;
			case 1 : targetBtn = tokenBtn;
				break;
			case 2 : targetBtn = moneyBtn;
				break;
			case 3 : targetBtn = healthBtn;
				break;
			case 4 : targetBtn = moraleBtn;
				break;
			case 5 : targetBtn = conditionBtn;
				break;
			}
		
			targetBtn.interactable = false;

			// Setting isOn fires onValueChanged, whose listener asks the page view for this same
			// page again.
			if (targetBtn.isOn == false) {
				targetBtn.isOn = true;
			}
		}
	}
}
