/*
 * Shows the squad as a sortable, recycled list of player rows. init wires seven sort buttons and
 * sets the list layout, and updatePage hands in the players and redraws. sortPlayers reorders the
 * stored list and redraws, while getListItem binds each reused row to a player and rebinds its
 * buttons to the detail popup and the training popovers. init must run before updatePage, and
 * OnDestroy relies on the button list that init builds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using view.common;
using System.Linq;
using model.data.team;
using view.popover;
using System;
using view.popup;
using controller.popup;

namespace view.squadscreen
{
    public class SquadPlayerListPage : MonoBehaviour, IViewPresenter , IItemListRecycleHandler
    {
        #region Public Variables
        public Button sortPositionsBtn;
        public Button sortOverallBtn;
        public Button sortNoBtn;
        public Button sortNameBtn;
        public Button sortCondBtn;
        public Button sortHealthBtn;
        public Button sortMoraleBtn;
        public CommonPlayerListItem playerListItemSample;
        public ItemList playerList;
        #endregion

        #region Private Variables
        /// <summary>
        /// Last sort button pressed; pressing it again reverses the order instead of sorting.
        /// </summary>
        private Button _lastSortBtn = null;
        private List<Button> _sortBtnList;
        private List<Player> _players;
        #endregion

        #region Useful Methods
        public void init()
        {
            // OnDestroy walks this list to remove the click listeners.
            _sortBtnList = new List<Button>() { sortPositionsBtn, sortOverallBtn, sortNoBtn, sortNameBtn, sortCondBtn, sortMoraleBtn, sortHealthBtn };
            playerListItemSample.gameObject.SetActive(false);
            playerList.id = 0;
            playerList.listDelegate = this;
            playerList.colmCount = 1;
            playerList.fixedItemSize = new Vector2(0, 120);
            sortPositionsBtn.onClick.AddListener(() => { sortPlayers(sortPositionsBtn); });
            sortOverallBtn.onClick.AddListener(() => { sortPlayers(sortOverallBtn); });
            sortNoBtn.onClick.AddListener(() => { sortPlayers(sortNoBtn); });
            sortNameBtn.onClick.AddListener(() => { sortPlayers(sortNameBtn); });
            sortCondBtn.onClick.AddListener(() => { sortPlayers(sortCondBtn); });
            sortMoraleBtn.onClick.AddListener(() => { sortPlayers(sortMoraleBtn); });
            sortHealthBtn.onClick.AddListener(() => { sortPlayers(sortHealthBtn); });
        }

        private void OnDestroy()
        {
            for (int i = 0; i < _sortBtnList.Count; i++)
            {
                _sortBtnList[i].onClick.RemoveAllListeners();
            }
            Destroy(playerListItemSample.gameObject);
        }

        public void updatePage(List<Player> players)
        {
            _players = players;
            // The new list is unsorted, so the next press of any column sorts it.
            _lastSortBtn = null;
            playerList.showItems(0f);
        }

        private void sortPlayers(Button sortBtn)
        {
            // The same button again flips the current order between ascending and descending, and
            // a different button sorts ascending by its key. Overall values 70, 85, 60 become 60,
            // 70, 85 on one press and 85, 70, 60 on the next.
            if (sortBtn == _lastSortBtn)
            {
                _players.Reverse();
            }
            else if (sortBtn == sortPositionsBtn)
            {
                // Sorts by each player's first listed position. Each sort makes a new list, and
                // since updatePage resets _lastSortBtn, Reverse only ever acts on such a list,
                // never on the one handed in.
                _players = _players.OrderBy(o => o.positions[0]).ToList();
            }
            else if (sortBtn == sortOverallBtn)
            {
                _players = _players.OrderBy(o => o.overall).ToList();
            }
            else if (sortBtn == sortNoBtn)
            {
                _players = _players.OrderBy(o => o.number).ToList();
            }
            else if (sortBtn == sortNameBtn)
            {
                _players = _players.OrderBy(o => o.name).ToList();
            }
            else if (sortBtn == sortCondBtn)
            {
                _players = _players.OrderBy(o => o.condition).ToList();
            }
            else if (sortBtn == sortMoraleBtn)
            {
                _players = _players.OrderBy(o => o.morale).ToList();
            }
            else if (sortBtn == sortHealthBtn)
            {
                _players = _players.OrderBy(o => o.health).ToList();
            }

            // Remembered after every press, reversals included, so a third press on the same
            // button flips the order back.
            _lastSortBtn = sortBtn;
            playerList.showItems(0f);
        }

        public int getListItemCount(int listId)
        {
            return _players.Count;
        }

        public GameObject getListItem(int listId, int index, GameObject itemWillUpdate)
        {
            CommonPlayerListItem playerItem;
            // A new row is returned active but unbound; only a row passed back for reuse gets a
            // player and its handlers.
            if (itemWillUpdate == null)
            {
                playerItem = Instantiate(playerListItemSample);
                playerItem.gameObject.SetActive(true);
            }
            else
            {
                playerItem = itemWillUpdate.GetComponent<CommonPlayerListItem>();
                playerItem.playerData = _players[index];
                playerItem.refresh();
                // Rows are reused, so old listeners are removed before new ones are added;
                // otherwise one click would run every handler the row was ever given.
                playerItem.checkClickAreaBtn.onClick.RemoveAllListeners();
                playerItem.checkClickAreaBtn.onClick.AddListener(() =>
                {
                    // playerData is read at click time, so the popup opens for the player the row
                    // shows at that moment.
                    PlayerDetailPopupVC vc = new PlayerDetailPopupVC();
                    vc.playerId = playerItem.playerData.id;
                    GameManager.instance.popupManager.show(vc);
                });
                playerItem.healthBtn.onClick.RemoveAllListeners();
                playerItem.healthBtn.onClick.AddListener(() => {
                    // Each of the three fix buttons opens the same training popover for this row's
                    // player, differing only in boost type, and places it at the pressed button's
                    // position.
                    TrainingFixPopover popover = BasePopover.create(PopoverType.TRAINING_FIX) as TrainingFixPopover;
                    popover.type = PlayerBoostType.Health;
                    popover.player = playerItem.playerData;
                    popover.show(playerItem.healthBtn.transform.position);
                });
                playerItem.mentalBtn.onClick.RemoveAllListeners();
                playerItem.mentalBtn.onClick.AddListener(() => {
                    TrainingFixPopover popover = BasePopover.create(PopoverType.TRAINING_FIX) as TrainingFixPopover;
                    popover.type = PlayerBoostType.Morale;
                    popover.player = playerItem.playerData;
                    popover.show(playerItem.mentalBtn.transform.position);
                });
                playerItem.condBtn.onClick.RemoveAllListeners();
                playerItem.condBtn.onClick.AddListener(() => {
                    TrainingFixPopover popover = BasePopover.create(PopoverType.TRAINING_FIX) as TrainingFixPopover;
                    popover.type = PlayerBoostType.Condition;
                    popover.player = playerItem.playerData;
                    popover.show(playerItem.condBtn.transform.position);
                });
            }

            return playerItem.gameObject;
        }
        #endregion
    }
}
