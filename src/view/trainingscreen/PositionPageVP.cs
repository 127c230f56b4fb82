/*
 * Lists players filtered by position toggles and sorted by four buttons, and drives the pitch of
 * training role tiles for the player picked in the list. init wires the toggles, the sort buttons
 * and every active object tagged TrainingRole, pairing each tile with the position training of the
 * same name. Ticking a row's check toggle sets selectedPlayer and redraws the pitch; tapping a
 * tile then shows an alert or opens the position training popup for that player. _players holds
 * the full set, _filteredPlayers the rows shown, and each filter pass resets the sort state.
 */
using UnityEngine;
using model.data.team;
using UnityEngine.UI;
using System.Collections.Generic;
using view.common;
using System.Linq;
using controller.popup;
using view.popup;
using model.data.training;
using model.data;

namespace view.trainingscreen {
    public class PositionPageVP : MonoBehaviour, IItemListHandler {
        public ItemList playerList;
        public CommonPlayerListItem playerListItemSample;
        public Toggle stBtn;
        public Toggle amBtn;
        public Toggle mBtn;
        public Toggle dmBtn;
        public Toggle dBtn;
        public Toggle gkBtn;
        public Button sortPositionsBtn;
        public Button sortOverallBtn;
        public Button sortNoBtn;
        public Button sortNameBtn;
        public Transform pitchPanel;
        [HideInInspector]
        public Player selectedPlayer;

        private Button _lastSortBtn;
        private List<Toggle> _filterBtnList;
        private List<Button> _sortBtnList;
        private List<Player> _players;
        private List<Player> _filteredPlayers;

        public void init() {
            _filterBtnList = new List<Toggle>() { stBtn, amBtn, mBtn, dmBtn, dBtn, gkBtn };
            _sortBtnList = new List<Button>() { sortPositionsBtn, sortOverallBtn, sortNoBtn, sortNameBtn };
            /// list item
            playerListItemSample.gameObject.SetActive(false);
            playerList.id = 0;
            playerList.listDelegate = this;
            playerList.colmCount = 1;
            playerList.fixedItemSize = new Vector2(0, 130);
            playerList.verticalNormalizedPosition = 1;

            //// filter event
            for (var i = 0; i < _filterBtnList.Count; i++) {
                _filterBtnList[i].onValueChanged.AddListener((value) => filterPlayers());
            }

            /// sort
            sortPositionsBtn.onClick.AddListener(() => sortPlayers(sortPositionsBtn));
            sortOverallBtn.onClick.AddListener(() => sortPlayers(sortOverallBtn));
            sortNoBtn.onClick.AddListener(() => sortPlayers(sortNoBtn));
            sortNameBtn.onClick.AddListener(() => sortPlayers(sortNameBtn));

            /// trainings
            GameObject[] roles = GameObject.FindGameObjectsWithTag("TrainingRole");
            List<PositionTraining> trainings = GameManager.instance.trainingProxy.getPositionTrainings().Values.ToList();
            for (var i = 0; i < roles.Length; i++) {
                PositionTrainingItem item = roles[i].GetComponent<PositionTrainingItem>();
                for (var j = 0; j < trainings.Count; j++) {
                    // The tile's GameObject name must equal the training's position_type; the
                    // first match is kept, and a tile with none keeps training unset.
                    if (trainings[j].position_type == item.name) {
                        item.training = trainings[j];
                        break;
                    }
                }
                item.GetComponent<Button>().onClick.AddListener(() => {
                    // Completed tiles do nothing. A tile without a running order would add a new
                    // position, which is refused once the player already has three or more; a tile
                    // with an order still opens the popup.
                    if (item.isCompleted) return;
                    if (item.order == null && selectedPlayer.positions.Count >= 3) {
                        AlertPopupVC alert = new AlertPopupVC(AlertTypes.OK_DESCRIPTION, "INFO", "TRAINING_ALREADY_FULL_POSITION", false);
                        GameManager.instance.popupManager.show(alert);
                        return;
                    }
                    TrainingPositionPopupVC popup = new TrainingPositionPopupVC();
                    popup.trainingId = item.training.id;
                    popup.playerId = selectedPlayer.id;
                    GameManager.instance.popupManager.show(popup);
                });
            }
        }

        private void OnDestroy() {
            /// filter btn
            for (var i = 0; i < _filterBtnList.Count; i++) {
                _filterBtnList[i].onValueChanged.RemoveAllListeners();
            }
            /// sort btn
            for (var i = 0; i < _sortBtnList.Count; i++) {
                _sortBtnList[i].onClick.RemoveAllListeners();
            }
            Destroy(playerListItemSample.gameObject);
        }

        public void updatePage(List<Player> players) {
            _players = players;
            // When rows already exist, each row whose player id is in the new list gets the new
            // player object and is redrawn, so filter, sort order and scroll stay as they were;
            // only an empty list is rebuilt through filterPlayers.
            List<GameObject> playerItems = playerList.getAllItems();
            if (playerItems.Count > 0) {
                CommonPlayerListItem playerItem;
                for (var i = 0; i < playerItems.Count; i++) {
                    playerItem = playerItems[i].GetComponent<CommonPlayerListItem>();
                    for (var j = 0; j < players.Count; j++) {
                        if (players[j].id == playerItem.playerData.id) {
                            playerItem.playerData = players[j];
                            playerItem.refresh();
                        }
                    }
                }
            }
            else {
                filterPlayers();
            }

            updatePositionPitch();
        }

        #region filter & sort
        /// <summary>
        /// Each enabled toggle adds its position codes, and a player is kept when any of their
        /// positions matches any code, added once thanks to the break. Example: D and M on give DC,
        /// DL, DR, MC, ML, MR, so a player with [ML, AMC] is kept and one with [ST] is not.
        /// </summary>
        private void filterPlayers() {
            List<string> filter = new List<string>();
            if (stBtn.isOn) {
                filter.Add("ST");
            }
            if (gkBtn.isOn) {
                filter.Add("GK");
            }
            if (dBtn.isOn) {
                filter.Add("DC");
                filter.Add("DL");
                filter.Add("DR");
            }
            if (dmBtn.isOn) {
                filter.Add("DMC");
                filter.Add("DML");
                filter.Add("DMR");
            }
            if (mBtn.isOn) {
                filter.Add("MC");
                filter.Add("ML");
                filter.Add("MR");
            }
            if (amBtn.isOn) {
                filter.Add("AMC");
                filter.Add("AML");
                filter.Add("AMR");
            }
            // With every toggle off, the midfield toggle is switched back on; setting isOn fires
            // onValueChanged, which reruns this method with the M codes, so this pass just
            // returns.
            if (filter.Count == 0) {
                mBtn.isOn = true;
                return;
            }
            _filteredPlayers = new List<Player>();
            // The rebuilt list is in the order of _players, so the next press of any column sorts it.
            _lastSortBtn = null;
            int j;
            for (var i = 0; i < _players.Count; i++) {
                for (j = 0; j < filter.Count; j++) {
                    if (_players[i].positions.IndexOf(filter[j]) > -1) {
                        _filteredPlayers.Add(_players[i]);
                        break;
                    }
                }
            }
            playerList.verticalNormalizedPosition = 1;
            playerList.showItems(0.02f);
        }

        /// <summary>
        /// Works as on the physio page but over _filteredPlayers: a new column makes a stable
        /// ascending copy, the same column again reverses it in place, and the first press after
        /// filtering always sorts.
        /// </summary>
        private void sortPlayers(Button sortBtn) {
            if (sortBtn == _lastSortBtn) {
                _filteredPlayers.Reverse();
            }
            else if (sortBtn == sortPositionsBtn) {
                _filteredPlayers = _filteredPlayers.OrderBy(o => o.positions[0]).ToList();
            }
            else if (sortBtn == sortOverallBtn) {
                _filteredPlayers = _filteredPlayers.OrderBy(o => o.quality).ToList();
            }
            else if (sortBtn == sortNoBtn) {
                _filteredPlayers = _filteredPlayers.OrderBy(o => o.number).ToList();
            }
            else if (sortBtn == sortNameBtn) {
                _filteredPlayers = _filteredPlayers.OrderBy(o => o.name).ToList();
            }
            _lastSortBtn = sortBtn;

            playerList.showItems(0.02f);
        }
        #endregion

        #region IItemListHandler implementation
        public int getListItemCount(int listId) {
            return _filteredPlayers.Count;
        }

        /// <summary>
        /// Every call clones a fresh row from the hidden sample and binds the player at index in
        /// the filtered list.
        /// </summary>
        public GameObject getListItem(int listId, int index) {
            CommonPlayerListItem playerItem = Instantiate(playerListItemSample);
            playerItem.gameObject.SetActive(true);
            playerItem.playerData = _filteredPlayers[index];
            playerItem.refresh();

            playerItem.transform.Find("detailBtn").GetComponent<Button>().onClick.AddListener(() => {
                PlayerDetailPopupVC popup = new PlayerDetailPopupVC();
                popup.playerId = playerItem.playerData.id;
                GameManager.instance.popupManager.show(popup);
            });
            // Only a toggle turning on acts; turning one off leaves selectedPlayer unchanged. The
            // handler reads playerData at event time, so it picks up an object swapped in by
            // updatePage.
            playerItem.checkBtn.onValueChanged.AddListener((value) => {
                if (value == false) {
                    return;
                }
                selectedPlayer = playerItem.playerData;
                updatePositionPitch();
            });
            return playerItem.gameObject;
        }
        #endregion

        /// <summary>
        /// The first pass resets every active tile and dims it to half alpha with raycasts blocked,
        /// so it takes no taps, when its training shares no position with selectedPlayer. The
        /// second pass visits the pitch tile named after each of the player's positions: a key in
        /// position_training marks a running order, no key marks it completed. Example: positions
        /// [MC, ML] with an order only under ML give MC the completed image and ML a loader bar.
        /// </summary>
        private void updatePositionPitch() {
            Debug.Log("updatePositionPitch");
            GameObject[] roles = GameObject.FindGameObjectsWithTag("TrainingRole");
            PositionTrainingItem item;
            for (var i = 0; i < roles.Length; i++) {
                item = roles[i].GetComponent<PositionTrainingItem>();
                item.order = null;
                item.isCompleted = false;

                if (item.training.positions.Intersect(selectedPlayer.positions).Count() == 0) {
                    item.GetComponent<CanvasGroup>().alpha = 0.5f;
                    item.GetComponent<CanvasGroup>().blocksRaycasts = false;
                }
                else {
                    item.GetComponent<CanvasGroup>().alpha = 1;
                    item.GetComponent<CanvasGroup>().blocksRaycasts = true;
                }

                item.refresh();
            }
            for (var i = 0; i < selectedPlayer.positions.Count; i++) {
                // Find returns null for a code with no child of that name under pitchPanel, so
                // every player position needs a tile there.
                item = pitchPanel.Find(selectedPlayer.positions[i]).GetComponent<PositionTrainingItem>();
                if (selectedPlayer.position_training.ContainsKey(item.name)) {
                    item.isCompleted = false;
                    item.order = selectedPlayer.position_training[item.name];
                }
                else {
                    item.isCompleted = true;
                }
                item.refresh();
            }
        }
    }
}
