/*
 * Shows players in a single-column list where seven sort buttons order them by position, overall,
 * number, name, condition, morale or health, and each row's buttons open a player detail popup or
 * a boost popover. init must run first: it hides the row sample, gives the list this page as its
 * delegate and wires the sort buttons. updatePage then stores the players and asks the list to
 * show them, and rows come back through getListItemCount and getListItem. Sorting replaces or
 * reverses the stored list, so later rows follow the new order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using model.data.team;
using System.Linq;
using controller.popup;

namespace view.trainingscreen {
    public class PhysioPageVP : MonoBehaviour, view.common.IItemListRecycleHandler {
        public Button sortPositionsBtn;
        public Button sortOverallBtn;
        public Button sortNoBtn;
        public Button sortNameBtn;
        public Button sortCondBtn;
        public Button sortHealthBtn;
        public Button sortMentalBtn;
        public common.CommonPlayerListItem playerListItemSample;
        public common.ItemList playerList;

        /// <summary>
        /// Remembers the column that produced the current order; pressing it again reverses the
        /// list instead of sorting it anew.
        /// </summary>
        private Button _lastSortBtn;
        private List<Button> _sortBtnList;
        private List<Player> _players;

        public void init() {
            // Kept so OnDestroy can strip the click listeners added below from every sort button.
            _sortBtnList = new List<Button>() { sortPositionsBtn, sortOverallBtn, sortNoBtn, sortNameBtn, sortCondBtn, sortMentalBtn, sortHealthBtn };
            /// list item
            playerListItemSample.gameObject.SetActive(false);
            playerList.id = 0;
            playerList.listDelegate = this;
            playerList.colmCount = 1;
            playerList.fixedItemSize = new Vector2(0, 130);
            playerList.verticalNormalizedPosition = 1;

            /// sort
            sortPositionsBtn.onClick.AddListener(() => sortPlayers(sortPositionsBtn));
            sortOverallBtn.onClick.AddListener(() => sortPlayers(sortOverallBtn));
            sortNoBtn.onClick.AddListener(() => sortPlayers(sortNoBtn));
            sortNameBtn.onClick.AddListener(() => sortPlayers(sortNameBtn));
            sortCondBtn.onClick.AddListener(() => sortPlayers(sortCondBtn));
            sortMentalBtn.onClick.AddListener(() => sortPlayers(sortMentalBtn));
            sortHealthBtn.onClick.AddListener(() => sortPlayers(sortHealthBtn));
        }

        private void OnDestroy() {
            /// sort btn
            for (var i = 0; i < _sortBtnList.Count; i++) {
                _sortBtnList[i].onClick.RemoveAllListeners();
            }
            Destroy(playerListItemSample.gameObject);
        }

        /// <summary>
        /// The page keeps the caller's list itself; a later sort replaces it with a sorted copy.
        /// </summary>
        public void updatePage(List<Player> players) {
            _players = players;
            // The new list is unsorted, so the next press of any column sorts it.
            _lastSortBtn = null;
            playerList.showItems(0.02f);
        }

        #region sort
        /// <summary>
        /// A new column makes a fresh ascending copy with OrderBy, which is stable, so ties keep
        /// the order left by the previous sort; the same column again reverses that copy in place.
        /// Example: Name gives A to Z, Name again gives Z to A, then Overall sorts by quality with
        /// equal-quality players still in Z to A order. updatePage clears _lastSortBtn, so the
        /// first press after it always sorts and Reverse never runs on the caller's list.
        /// </summary>
        private void sortPlayers(Button sortBtn) {
            if (sortBtn == _lastSortBtn) {
                _players.Reverse();
            }
            else if (sortBtn == sortPositionsBtn) {
                // The key is each player's first position code, so every player needs at least one
                // position or this throws.
                _players = _players.OrderBy(o => o.positions[0]).ToList();
            }
            else if (sortBtn == sortOverallBtn) {
                _players = _players.OrderBy(o => o.quality).ToList();
            }
            else if (sortBtn == sortNoBtn) {
                _players = _players.OrderBy(o => o.number).ToList();
            }
            else if (sortBtn == sortNameBtn) {
                _players = _players.OrderBy(o => o.name).ToList();
            }
            else if (sortBtn == sortCondBtn) {
                _players = _players.OrderBy(o => o.condition).ToList();
            }
            else if (sortBtn == sortMentalBtn) {
                _players = _players.OrderBy(o => o.morale).ToList();
            }
            else if (sortBtn == sortHealthBtn) {
                _players = _players.OrderBy(o => o.health).ToList();
            }
            _lastSortBtn = sortBtn;

            playerList.showItems(0.02f);
        }
        #endregion

        #region IItemListRecycleHandler implementation
        /// <summary>
        /// The list id is not used; this page backs only the list given id 0 in init.
        /// </summary>
        public int getListItemCount(int listId) {
            return _players.Count;
        }

        /// <summary>
        /// An existing row object passed in is rebound to the player at index and redrawn; a null
        /// one makes the page clone a new row from the hidden sample and activate it.
        /// </summary>
        public GameObject getListItem(int listId, int index, GameObject itemWillUpdated) {
            common.CommonPlayerListItem playerItem;

            if (itemWillUpdated == null) {
                playerItem = Instantiate(playerListItemSample);
                playerItem.gameObject.SetActive(true);
            }
            else {
                playerItem = itemWillUpdated.GetComponent<common.CommonPlayerListItem>();
                playerItem.playerData = _players[index];
                playerItem.refresh();

                // A reused row still holds the handlers from its previous player, so each button
                // is cleared before the new handler is added, or one tap would fire several
                // popups. The handlers read playerItem.playerData at click time, so they act on
                // whichever player the row shows then.
                playerItem.transform.Find("detailBtn").GetComponent<Button>().onClick.RemoveAllListeners();
                playerItem.transform.Find("detailBtn").GetComponent<Button>().onClick.AddListener(() => {
                    PlayerDetailPopupVC popup = new PlayerDetailPopupVC();
                    popup.playerId = playerItem.playerData.id;
                    GameManager.instance.popupManager.show(popup);
                });

                playerItem.healthBtn.onClick.RemoveAllListeners();
                playerItem.healthBtn.onClick.AddListener(() => {
                    // The popover gets the row's player and the Health boost type and is anchored
                    // at the pressed button; the two handlers below differ only in boost type and
                    // anchor button.
                    popover.TrainingFixPopover popup = popover.BasePopover.create(popover.PopoverType.TRAINING_FIX) as popover.TrainingFixPopover;
                    popup.type = PlayerBoostType.Health;
                    popup.player = playerItem.playerData;
                    popup.show(playerItem.healthBtn.transform.position);
                });
                playerItem.mentalBtn.onClick.RemoveAllListeners();
                playerItem.mentalBtn.onClick.AddListener(() => {
                    popover.TrainingFixPopover popup = popover.BasePopover.create(popover.PopoverType.TRAINING_FIX) as popover.TrainingFixPopover;
                    popup.type = PlayerBoostType.Morale;
                    popup.player = playerItem.playerData;
                    popup.show(playerItem.mentalBtn.transform.position);
                });
                playerItem.condBtn.onClick.RemoveAllListeners();
                playerItem.condBtn.onClick.AddListener(() => {
                    popover.TrainingFixPopover popup = popover.BasePopover.create(popover.PopoverType.TRAINING_FIX) as popover.TrainingFixPopover;
                    popup.type = PlayerBoostType.Condition;
                    popup.player = playerItem.playerData;
                    popup.show(playerItem.condBtn.transform.position);
                });
            }
            return playerItem.gameObject;
        }
        #endregion
    }
}
