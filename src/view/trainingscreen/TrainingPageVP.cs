/*
 * Runs the training tab: a filterable, sortable list of players with check boxes and a list of
 * drills that fit every checked player. The class feeds two ItemLists as their delegate, using id
 * 0 for players and id 1 for drills, and builds each row from a hidden sample. init must run first
 * to wire the buttons and lists, and then updatePage supplies the data. From there filterPlayers
 * builds the player rows, and filterTrainings reads their check boxes to choose the drills. The
 * checked set is never stored; it lives only in the check boxes of the built rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;
using controller.popup;

namespace view.trainingscreen
{
    public class TrainingPageVP : MonoBehaviour, common.IItemListHandler
    {
        public common.ItemList playerList;
        public common.ItemList trainingList;

        /// <summary>
        /// Hidden templates; getListItem clones them for every row and OnDestroy destroys them.
        /// </summary>
        public common.CommonPlayerListItem playerListItemSample;
        public AbilityTrainingListItem trainingListItemSample;

        public Toggle stBtn;
        public Toggle amBtn;
        public Toggle mBtn;
        public Toggle dmBtn;
        public Toggle dBtn;
        public Toggle gkBtn;

        public Button selectAllBtn;

        public Button sortPositionsBtn;
        public Button sortOverallBtn;
        public Button sortNoBtn;
        public Button sortNameBtn;
        public Button sortCondBtn;

        private Button _lastSortBtn;
        private List<Toggle> _filterBtnList;
        private List<Button> _sortBtnList;
        /// <summary>
        /// Starts true, so the first press of selectAllBtn unchecks every row.
        /// </summary>
        private bool _isAllSelected = true;

        private List<model.data.team.Player> _players;
        private List<model.data.team.Player> _filteredPlayers;
        private List<model.data.training.AbilityTraining> _trainings;
        private List<model.data.training.AbilityTraining> _filteredTrainings;
        /// <summary>
        /// When set, only this player's row is checked as rows are built; doSelect clears it, so
        /// later rebuilds keep each row's default check.
        /// </summary>
        private model.data.team.Player preSelectedPlayer = null;

        public TrainingPageVP()
        {
        }

        public model.data.team.Player tryGetSelectedPlayer()
        {
            return preSelectedPlayer;
        }

        /// <summary>
        /// An id of -1 means no player is chosen beforehand; any other id is looked up through the
        /// player proxy.
        /// </summary>
        public void init(int preSelectedPlayerId = -1)
        {
            preSelectedPlayer = (preSelectedPlayerId == -1) ? null : GameManager.instance.playerProxy.getDataById(preSelectedPlayerId);

            _filterBtnList = new List<Toggle> { stBtn, amBtn, mBtn, dmBtn, dBtn, gkBtn };
            _sortBtnList = new List<Button> { sortPositionsBtn, sortOverallBtn, sortNoBtn, sortNameBtn, sortCondBtn };

            for (int i = 0; i < _filterBtnList.Count; i++)
            {
                // Each position toggle reruns the whole player filter, which then refreshes the
                // drills.
                _filterBtnList[i].onValueChanged.AddListener((value) => { this.filterPlayers(); });
            }

            sortPositionsBtn.onClick.AddListener(() =>
            {
                this.sortPlayers(sortPositionsBtn);
            });

            sortOverallBtn.onClick.AddListener(() =>
            {
                this.sortPlayers(sortOverallBtn);
            });

            sortNoBtn.onClick.AddListener(() =>
            {
                this.sortPlayers(sortNoBtn);
            });

            sortNameBtn.onClick.AddListener(() =>
            {
                this.sortPlayers(sortNameBtn);
            });

            sortCondBtn.onClick.AddListener(() =>
            {
                this.sortPlayers(sortCondBtn);
            });


            playerListItemSample.gameObject.SetActive(false);
            // The ids 0 and 1 are how getListItemCount and getListItem tell the two lists apart.
            this.playerList.id = 0;
            this.playerList.listDelegate = this;
            this.playerList.colmCount = 1;
            this.playerList.fixedItemSize = new Vector2(0, 130);
            this.playerList.verticalNormalizedPosition = 1;

            this.trainingListItemSample.gameObject.SetActive(false);
            this.trainingList.id = 1;
            this.trainingList.listDelegate = this;
            this.trainingList.colmCount = 1;
            this.trainingList.fixedItemSize = new Vector2(0, 100);
            this.trainingList.verticalNormalizedPosition = 1;


            // Each row whose check changes calls filterTrainings from its own listener, and the
            // call below runs it once more after all rows are set.
            selectAllBtn.onClick.AddListener(() => {
                this._isAllSelected = !this._isAllSelected;
                this.doSelect(this._isAllSelected);
                this.filterTrainings();
            });
        }

        /// <summary>
        /// When single is null, this sets every built row's check box to isChecked. In every case
        /// it drops the preselection.
        /// </summary>
        private void doSelect(bool isChecked, model.data.team.Player single = null)
        {
            if (single == null)
            {
                foreach (GameObject go in playerList.getAllItems())
                {
                    go.GetComponent<view.common.CommonPlayerListItem>().checkBtn.isOn = isChecked;
                }
            }
            preSelectedPlayer = null;
        }

        private void OnDestroy()
        {
            this.preSelectedPlayer = null;
            for (int i = 0; i < _filterBtnList.Count; i++)
            {
                _filterBtnList[i].onValueChanged.RemoveAllListeners();
            }

            for (int i = 0; i < _sortBtnList.Count; i++)
            {
                _sortBtnList[i].onClick.RemoveAllListeners();
            }

            GameObject.Destroy(this.playerListItemSample.gameObject);
            GameObject.Destroy(this.trainingListItemSample.gameObject);
        }

        /// <summary>
        /// Stores both full lists and rebuilds everything; drills are filtered through
        /// filterPlayers, not on their own.
        /// </summary>
        public void updatePage(List<model.data.team.Player> players, List<model.data.training.AbilityTraining> trainings)
        {
            this._players = players;
            this._trainings = trainings;

            this.filterPlayers();
        }

        /// <summary>
        /// Any id other than 0 or 1 gives an empty list.
        /// </summary>
        public int getListItemCount(int listId)
        {
            if (listId == 0)
            {
                return _filteredPlayers.Count;
            }
            else if (listId == 1)
            {
                return _filteredTrainings.Count;
            }
            return 0;
        }

        /// <summary>
        /// Builds a fresh row from the sample for the item at index, in the current filtered order.
        /// </summary>
        public GameObject getListItem(int listId, int index)
        {
            if (listId == 0)
            {
                common.CommonPlayerListItem playerItem = GameObject.Instantiate(playerListItemSample);
                playerItem.gameObject.SetActive(true);
                playerItem.playerData = _filteredPlayers[index];
                playerItem.refresh();

                // With no preselection, the clone keeps whatever check state the sample has.
                if (preSelectedPlayer != null)
                {
                    playerItem.checkBtn.isOn = preSelectedPlayer == playerItem.playerData;
                }

                // Any check change on this row recomputes which drills fit the checked players.
                playerItem.checkBtn.onValueChanged.AddListener((value) => { this.filterTrainings(); });

                // The row's child must be named exactly detailBtn, or Find returns null.
                playerItem.transform.Find("detailBtn").GetComponent<Button>().onClick.AddListener(() =>
                {
                    PlayerDetailPopupVC popup = new PlayerDetailPopupVC();
                    popup.playerId = playerItem.playerData.id;
                    GameManager.instance.popupManager.show(popup);
                });

                return playerItem.gameObject;
            }
            else if (listId == 1)
            {
                AbilityTrainingListItem trainingItem = GameObject.Instantiate(trainingListItemSample);
                trainingItem.gameObject.SetActive(true);
                trainingItem.training = _filteredTrainings[index];
                trainingItem.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // The checked players are read again at click time, so the popup gets the
                    // selection as it is now, not as it was when the row was built.
                    if (getSelectedPlayers().Count == 0)
                    {
                        AlertPopupVC alertPopup = new AlertPopupVC(view.popup.AlertTypes.OK_DESCRIPTION, "INFO", "ALERT_SELECT_ONE_PLAYER", false);
                        GameManager.instance.popupManager.show(alertPopup);
                        return;
                    }

                    controller.popup.TrainingPopupVC trainingPopup = new controller.popup.TrainingPopupVC();
                    trainingPopup.players = getSelectedPlayers();
                    trainingPopup.trainingId = trainingItem.training.id;
                    GameManager.instance.popupManager.show(trainingPopup, true);
                });
                return trainingItem.gameObject;
            }


            return null;
        }

        /// <summary>
        /// Maps each position toggle to the position codes it covers, and keeps the players who
        /// hold any of them.
        /// </summary>
        private void filterPlayers()
        {
            DebugUtil.LogJS("filterPlayers");
            List<string> positions = new List<string>();

            if (stBtn.isOn)
            {
                positions.Add("ST");
            }
            if (gkBtn.isOn)
            {
                positions.Add("GK");
            }
            if (dBtn.isOn)
            {
                positions.Add("DC");
                positions.Add("DL");
                positions.Add("DR");
            }
            if (dmBtn.isOn)
            {
                positions.Add("DMC");
                positions.Add("DML");
                positions.Add("DMR");
            }
            if (mBtn.isOn)
            {
                positions.Add("MC");
                positions.Add("ML");
                positions.Add("MR");
            }
            if (amBtn.isOn)
            {
                positions.Add("AMC");
                positions.Add("AML");
                positions.Add("AMR");
            }

            // Turning GK on fires its onValueChanged listener, which runs filterPlayers again with
            // ["GK"]. This keeps at least one toggle on, so the list never filters to nothing by
            // positions.
            if (positions.Count == 0)
            {
                gkBtn.isOn = true;
                return;
            }

            _filteredPlayers = new List<model.data.team.Player>();
            // The rebuilt list is in squad order, so the next press of any column sorts it.
            _lastSortBtn = null;

            for (int i = 0; i < _players.Count; i++)
            {
               
                for (int j = 0; j < positions.Count; j++)
                {
                    // The break adds a player once even when several positions match. For example,
                    // a player with ["DC","DMC"] and both D and DM on is added a single time.
                    if (_players[i].positions.IndexOf(positions[j]) > -1)
                    {
                        _filteredPlayers.Add(_players[i]);
                        break;
                    }
                }
            }

            // The rows are built at once, so filterTrainings below reads every row's check box.
            this.playerList.verticalNormalizedPosition = 1;
            this.playerList.showItems();

            this.filterTrainings();
        }

        /// <summary>
        /// Pressing the same column again reverses the current order; a new column sorts ascending.
        /// Each call sorts only the current filtered list, and filterPlayers rebuilds it in squad
        /// order. The rows are rebuilt with their default check, so the drills follow them.
        /// </summary>
        private void sortPlayers(Button sortBtn)
        {
            DebugUtil.LogJS("sortPlayers");
            if (sortBtn == _lastSortBtn)
            {
                _filteredPlayers.Reverse();
            }
            else if (sortBtn == sortPositionsBtn)
            {
                // Sorts by the first entry of each player's positions, compared as strings. For
                // example, "AMC" comes before "DC" and "ST".
                _filteredPlayers = _filteredPlayers.OrderBy(o => o.positions[0]).ToList();
            }
            else if (sortBtn == sortOverallBtn)
            {
                _filteredPlayers = _filteredPlayers.OrderBy(o => o.quality).ToList();
            }
            else if (sortBtn == sortNoBtn)
            {
                _filteredPlayers = _filteredPlayers.OrderBy(o => o.number).ToList();
            }
            else if (sortBtn == sortNameBtn)
            {
                _filteredPlayers = _filteredPlayers.OrderBy(o => o.name).ToList();
            }
            else if (sortBtn == sortCondBtn)
            {
                _filteredPlayers = _filteredPlayers.OrderBy(o => o.condition).ToList();
            }

            // Remembered so that the next press of this same button takes the reverse branch
            // instead of sorting again.
            _lastSortBtn = sortBtn;
            this.playerList.showItems();

            this.filterTrainings();
        }

        /// <summary>
        /// A drill is kept only if it shares at least one position with every checked player. For
        /// example, a drill for ["ST","AMC"] with ST and DC players checked is dropped, because DC
        /// shares none. With no player checked, the list is empty.
        /// </summary>
        private void filterTrainings()
        {
            DebugUtil.LogJS("filterTrainings");
            _filteredTrainings = new List<model.data.training.AbilityTraining>();
            var players = getSelectedPlayers();
            if (players.Count > 0)
            {
                for (int i = 0; i < _trainings.Count; i++)
                {
                    bool suitsAll = true;
                    for (int j = 0; j < players.Count; j++)
                    {
                        if (_trainings[i].positions.Intersect(players[j].positions).Count() == 0)
                        {
                            suitsAll = false;
                            break;
                        }
                    }

                    if (suitsAll)
                    {
                        _filteredTrainings.Add(_trainings[i]);
                    }
                }
            }
            this.trainingList.showItems(0.05f);
        }
        /// <summary>
        /// Reads the check boxes of the rows currently built, in row order, so the result follows
        /// the latest sort and filter.
        /// </summary>
        private List<model.data.team.Player> getSelectedPlayers()
        {
            List<model.data.team.Player> players = new List<model.data.team.Player>();
            List<GameObject> items = playerList.getAllItems();
            for (int i = 0; i < items.Count; i++)
            {
                var playerItem = items[i].GetComponent<common.CommonPlayerListItem>();
                if (playerItem.checkBtn.isOn)
                {
                    players.Add(playerItem.playerData);
                }
            }
            return players;
        }

    }
}
