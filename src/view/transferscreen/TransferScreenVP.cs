/*
 * Presents three player lists on a paged transfer screen: players at auction, scouted players and
 * followed players. init links each ItemList back to this class and each sort button to
 * sortPlayers; updatePage then supplies the data and asks the lists to draw, and they pull row
 * counts from getListItemCount and rows from getListItem by list id. The three player lists are
 * shared state: updatePage sets them, sortPlayers replaces or reverses them, and the row callbacks
 * read them by index, so a sort changes what every later row lookup returns. Clicking a row opens
 * a player detail popup whose first page depends on the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using controller.popup;
using System;
using System.Linq.Expressions;
using model.data.team;
using DG.Tweening;
using UnityEngine.UI;


namespace view.transferscreen
{
	public class TransferScreenVP : MonoBehaviour, IViewPresenter, view.common.IItemListRecycleHandler, view.common.IBaseItemListHandler
	{
        public view.common.ScrollPaging pageView;

		public TranferListItem auctionListItemSample;
		public TranferListItem scoutListItemSample;
        public TranferListItem followingListItemSample;
        public view.common.ItemList auctionList;
        public view.common.ItemList scoutList;
        public view.common.ItemList followingList;
        public Button posSort0Btn;

        public Button posSort1Btn;

        public Button posSort2Btn;

        public Button noSort0Btn;

        public Button noSort1Btn;

        public Button noSort2Btn;

        public Button nameSort0Btn;

        public Button nameSort1Btn;

        public Button nameSort2Btn;

        public Button ageSort0Btn;

        public Button ageSort1Btn;

        public Button ageSort2Btn;

        public Button valueSort0Btn;

        public Button valueSort1Btn;

        public Button valueSort2Btn;

        public Button overallSort0Btn;

        public Button overallSort1Btn;

        public Button overallSort2Btn;

        public Button timeSort0Btn;

        public Button wageSort2Btn;

        public Button wageSort3Btn;

        public Button priceSort3Btn;

        /// <summary>
        /// The three lists stay null until updatePage runs, and getListItemCount and getListItem
        /// read them directly, so rows should be requested only after that call.
        /// </summary>
        List<Player> _auctionPlayers = null;
        List<Player> _scoutPlayers;
        List<Player> _followingPlayers;

        /// <summary>
        /// One field serves all three lists. Pressing age on the auction list, then name on the
        /// scout list, then age on the auction list again sorts ascending instead of reversing,
        /// because the last button pressed is no longer the auction age button.
        /// </summary>
        Button _lastSortBtn = null;

        /// <summary>
        /// Hides the row samples, sets up the three lists (ids 0 to 2), follows the page view and
        /// wires each sort button to its field; the digit in a button's name is the list id it
        /// sorts. Starts on the auction page.
        /// </summary>
        public void init()
        {
            auctionListItemSample.gameObject.SetActive(false);
            scoutListItemSample.gameObject.SetActive(false);
            followingListItemSample.gameObject.SetActive(false);

            auctionList.id = 0;
            auctionList.listDelegate = this;
            auctionList.fixedItemSize = new Vector2(0, 130);
            scoutList.id = 1;
            scoutList.listDelegate = this;
            scoutList.fixedItemSize = new Vector2(0, 130);
            followingList.id = 2;
            followingList.listDelegate = this;
            followingList.fixedItemSize = new Vector2(0, 130);

            string positionField = PropertyUtil.GetName<Player>(p => p.positions);
            string numberField = PropertyUtil.GetName<Player>(p => p.number);
            string nameField = PropertyUtil.GetName<Player>(p => p.name);
            string ageField = PropertyUtil.GetName<Player>(p => p.age);
            string valueField = PropertyUtil.GetName<Player>(p => p.value);
            string overallField = PropertyUtil.GetName<Player>(p => p.overall);
            string timeField = PropertyUtil.GetName<Player>(p => p.auction_end_time);
            string wageField = PropertyUtil.GetName<Player>(p => p.wage);
            string priceField = PropertyUtil.GetName<Player>(p => p.price);

            posSort0Btn.onClick.AddListener(() => sortPlayers(posSort0Btn, positionField, 0));
            posSort1Btn.onClick.AddListener(() => sortPlayers(posSort1Btn, positionField, 1));
            posSort2Btn.onClick.AddListener(() => sortPlayers(posSort2Btn, positionField, 2));

            noSort0Btn.onClick.AddListener(() => sortPlayers(noSort0Btn, numberField, 0));
            noSort1Btn.onClick.AddListener(() => sortPlayers(noSort1Btn, numberField, 1));
            noSort2Btn.onClick.AddListener(() => sortPlayers(noSort2Btn, numberField, 2));

            nameSort0Btn.onClick.AddListener(() => sortPlayers(nameSort0Btn, nameField, 0));
            nameSort1Btn.onClick.AddListener(() => sortPlayers(nameSort1Btn, nameField, 1));
            nameSort2Btn.onClick.AddListener(() => sortPlayers(nameSort2Btn, nameField, 2));

            ageSort0Btn.onClick.AddListener(() => sortPlayers(ageSort0Btn, ageField, 0));
            ageSort1Btn.onClick.AddListener(() => sortPlayers(ageSort1Btn, ageField, 1));
            ageSort2Btn.onClick.AddListener(() => sortPlayers(ageSort2Btn, ageField, 2));

            valueSort0Btn.onClick.AddListener(() => sortPlayers(valueSort0Btn, valueField, 0));
            valueSort1Btn.onClick.AddListener(() => sortPlayers(valueSort1Btn, valueField, 1));
            valueSort2Btn.onClick.AddListener(() => sortPlayers(valueSort2Btn, valueField, 2));

            overallSort0Btn.onClick.AddListener(() => sortPlayers(overallSort0Btn, overallField, 0));
            overallSort1Btn.onClick.AddListener(() => sortPlayers(overallSort1Btn, overallField, 1));
            overallSort2Btn.onClick.AddListener(() => sortPlayers(overallSort2Btn, overallField, 2));

            timeSort0Btn.onClick.AddListener(() => sortPlayers(timeSort0Btn, timeField, 0));

            // sortPlayers treats every list id above 1 as the followed list, 3 included.
            wageSort2Btn.onClick.AddListener(() => sortPlayers(wageSort2Btn, wageField, 2));
            wageSort3Btn.onClick.AddListener(() => sortPlayers(wageSort3Btn, wageField, 3));

            priceSort3Btn.onClick.AddListener(() => sortPlayers(priceSort3Btn, priceField, 3));

            pageView.onPageChanged += onPageChanged;
            pageView.changeCurrentPage(0, true);
        }

        /// <summary>
        /// Returns the list in its current display order, after updatePage moved own bids to the
        /// front and after any sort replaced it, so an index here matches a row index in the
        /// auction list.
        /// </summary>
        public List<Player> getAuctionPlayers()
        {
            return _auctionPlayers;
        }

        /// <summary>
        /// Stores the three lists, reorders the auction players so that those with an offer from
        /// clubProxy.myClub come first, then redraws all three lists.
        /// </summary>
        public void updatePage(List<Player> auctionPlayers, List<Player> scoutPlayers, List<Player> followingPlayers)
        {
            _auctionPlayers = auctionPlayers;
            _scoutPlayers = scoutPlayers;
            _followingPlayers = followingPlayers;
            // The new lists are unsorted, so the next press of any column sorts them.
            _lastSortBtn = null;

            // Players with an offer from myClub are collected here in the order they are found,
            // and the rest keep their order after them. Example: [A, B, C], where only B has such
            // an offer, gives [B, A, C].
            List<Player> myBiddingPlayers = new List<Player>();
            for (int i = 0; i < _auctionPlayers.Count; i++)
            {
                Player player = _auctionPlayers[i];
                for (int x = 0; x < player.auction_offers.Count; x++)
                {
                    if (player.auction_offers[x].club_id == GameManager.instance.clubProxy.myClub.id)
                    {
                        myBiddingPlayers.Add(player);
                        // Removing a player shifts later players down one slot, so i steps back to
                        // visit the player that moved into slot i. The break stops at the first
                        // matching offer, so a player with two offers is moved only once. This
                        // removal acts on the list object the caller passed in.
                        _auctionPlayers.Remove(player);
                        i--;
                        break;
                    }
                }
               
            }
            // Concat with ToList builds a new list, so from here on _auctionPlayers is no longer
            // the caller's list object.
            _auctionPlayers = myBiddingPlayers.Concat(_auctionPlayers).ToList();
            
            auctionList.showItems();
            scoutList.showItems(0.02f);
            followingList.showItems(0.02f);
        }

        /// <summary>
        /// Drops the page-changed subscription and every sort-button listener added in init, then
        /// destroys the three hidden row samples that getListItem clones.
        /// </summary>
        void OnDestroy()
        {
            pageView.onPageChanged -= onPageChanged;
            posSort0Btn.onClick.RemoveAllListeners();
            posSort1Btn.onClick.RemoveAllListeners();
            posSort2Btn.onClick.RemoveAllListeners();
            
            noSort0Btn.onClick.RemoveAllListeners();
            noSort1Btn.onClick.RemoveAllListeners();
            noSort2Btn.onClick.RemoveAllListeners();

            nameSort0Btn.onClick.RemoveAllListeners();
            nameSort1Btn.onClick.RemoveAllListeners();
            nameSort2Btn.onClick.RemoveAllListeners();

            ageSort0Btn.onClick.RemoveAllListeners();
            ageSort1Btn.onClick.RemoveAllListeners();
            ageSort2Btn.onClick.RemoveAllListeners();

            valueSort0Btn.onClick.RemoveAllListeners();
            valueSort1Btn.onClick.RemoveAllListeners();
            valueSort2Btn.onClick.RemoveAllListeners();

            overallSort0Btn.onClick.RemoveAllListeners();
            overallSort1Btn.onClick.RemoveAllListeners();
            overallSort2Btn.onClick.RemoveAllListeners();

            timeSort0Btn.onClick.RemoveAllListeners();

            wageSort2Btn.onClick.RemoveAllListeners();
            wageSort3Btn.onClick.RemoveAllListeners();

            priceSort3Btn.onClick.RemoveAllListeners();
            
            Destroy(auctionListItemSample.gameObject);
            Destroy(scoutListItemSample.gameObject);
            Destroy(followingListItemSample.gameObject);
        }

        /// <summary>
        /// An unknown id gives zero rows.
        /// </summary>
        public int getListItemCount(int listId)
        {
            if (listId == 0)
            {
                return _auctionPlayers.Count;
            } else if (listId == 1)
            {
                return _scoutPlayers.Count;
            } else if (listId == 2)
            {
                return _followingPlayers.Count;
            }
            return 0;
        }

        /// <summary>
        /// Opens the detail popup on its "auction" page for the given player. fn becomes the
        /// popup's created callback, and the popup object is returned so the caller can keep using
        /// it.
        /// </summary>
        public PlayerDetailPopupVC popDetails(int playerId, PlayerDetailPopupVC.FnCreated fn = null)
        {
            var popVC = new PlayerDetailPopupVC();
            popVC.fnCreated = fn;
            popVC.playerId = playerId;
            popVC.welcomePageName = "auction";
            GameManager.instance.popupManager.show(popVC);
            return popVC;
        }

        /// <summary>
        /// Called by an ItemList with its own id. With no row to reuse, it only clones the hidden
        /// sample and activates it, without player data. When given an existing row, it binds the
        /// player at index and rewires the click. Both paths end in item.show().
        /// </summary>
        public GameObject getListItem(int listId, int index, GameObject itemWillUpdated)
        {
            TranferListItem item = null;

            if (listId == 0)
            {
                if (itemWillUpdated == null)
                {
                    item = Instantiate(auctionListItemSample);
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item = itemWillUpdated.GetComponent<TranferListItem>();
                    item.playerData = _auctionPlayers[index];

                    // This is the same own-club test that updatePage uses, so the highlighted rows
                    // are the ones moved to the top.
                    if (item.playerData.auction_offers.Where(offer => offer.club_id == GameManager.instance.clubProxy.myClub.id).Count() > 0)
                    {
                        item.highlightImg.gameObject.SetActive(true);
                    } else
                    {
                        item.highlightImg.gameObject.SetActive(false);
                    }

                    // Rows are reused for different players, so old listeners are cleared first;
                    // otherwise one click would open a popup for every player the row had shown.
                    // The lambda reads item.playerData when clicked, so it opens the player bound
                    // last.
                    item.GetComponent<Button>().onClick.RemoveAllListeners();
                    item.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        popDetails(item.playerData.id);
                    });
                }
            }
            else if (listId == 1)
            {
                if (itemWillUpdated == null)
                {
                    item = Instantiate(scoutListItemSample);
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item = itemWillUpdated.GetComponent<TranferListItem>();
                    item.playerData = _scoutPlayers[index];
                    item.GetComponent<Button>().onClick.RemoveAllListeners();
                    item.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // Scout rows open the popup on its "makeoffer" page instead of going
                        // through popDetails.
                        PlayerDetailPopupVC popVC = new PlayerDetailPopupVC();
                        popVC.playerId = item.playerData.id;
                        popVC.welcomePageName = "makeoffer";
                        GameManager.instance.popupManager.show(popVC);
                    });
                }
            }
            else if (listId == 2)
            {
                if (itemWillUpdated == null)
                {
                    item = Instantiate(followingListItemSample);
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item = itemWillUpdated.GetComponent<TranferListItem>();
                    item.playerData = _followingPlayers[index];
                    item.GetComponent<Button>().onClick.RemoveAllListeners();
                    item.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // Followed rows set no first page, unlike the other two lists.
                        PlayerDetailPopupVC popVC = new PlayerDetailPopupVC();
                        popVC.playerId = item.playerData.id;
                        GameManager.instance.popupManager.show(popVC);
                    });
                }
            }
            
            item.show();
            return item.gameObject;
        }

        /// <summary>
        /// Maps the page index to a header key. Any page other than 0 to 2 passes an empty key
        /// along with the index and total.
        /// </summary>
        void onPageChanged(int page, int totalPage)
        {
            string pageName = string.Empty;
            switch(page)
            {
                case 0:
                    pageName = "TRANSFER_AUCTION_LIST";
                    break;
                case 1:
                    pageName = "TRANSFER_SCOUT_LIST";
                    break;
                case 2:
                    pageName = "TRANSFER_FOLLOWING_LIST";
                    break;
            }

            GameManager.instance.viewManager.header.updatePageIndicator(pageName, page, totalPage);
        }

        /// <summary>
        /// listId 0 picks the auction list, 1 the scout list, and any other value the followed
        /// list. A null or empty list returns at once and leaves _lastSortBtn unchanged.
        /// </summary>
        void sortPlayers(UnityEngine.UI.Button sortBtn, string sortFieldName, int listId)
        {
            List<Player> listData;
            view.common.ItemList itemList;
            switch(listId)
            {
                case 0:
                    listData = _auctionPlayers;
                    itemList = auctionList;
                    break;
                case 1:
                    listData = _scoutPlayers;
                    itemList = scoutList;
                    break;
                default:
                    listData = _followingPlayers;
                    itemList = followingList;
                    break;
            }
            if (listData == null || listData.Count == 0) return;
            // Pressing the same button again reverses the list in place; for example, ages [22,
            // 25, 30] become [30, 25, 22].
            if (sortBtn == _lastSortBtn)
            {
                // updatePage forgets the last button, so only a list sorted by it is reversed.
                listData.Reverse();
            }
            else
            {
                // GetField finds only a public instance field of Player with that name.
                System.Reflection.FieldInfo fieldInfo = typeof(Player).GetField(sortFieldName);
                // positions holds several entries, so this column sorts by each player's first
                // position.
                if (sortFieldName == PropertyUtil.GetName<Player>(p => listData[0].positions))
                {
                    listData = listData.OrderBy(x => x.positions[0]).ToList();
                } else
                {
                    // OrderBy sorts ascending and is stable, so players with equal values keep
                    // their previous order. The values are compared as boxed objects with the
                    // default comparer. Example: ages [30, 22, 25] become [22, 25, 30].
                    listData = listData.OrderBy(x => fieldInfo.GetValue(x)).ToList();
                }
                // OrderBy built a new list, so it is stored back into the field that the row
                // callbacks read.
                switch (listId)
                {
                    case 0:
                        _auctionPlayers = listData;
                        break;
                    case 1:
                        _scoutPlayers = listData;
                        break;
                    default:
                        _followingPlayers = listData;
                        break;
                }
            }
            _lastSortBtn = sortBtn;
            // Resets the scroll position to 1 and redraws, so the rows show the new order.
            itemList.verticalNormalizedPosition = 1;
            itemList.showItems(0.02f);
        }
    } 
}
