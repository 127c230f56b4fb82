/*
 * Lets the user pick a training mode and a player, then starts that mode in the scene's
 * FlickShotSceneVP. init wires the four mode toggles to gameMode and five sort buttons to
 * sortPlayers, then switches on the toggle that matches the gameMode set beforehand. updatePage
 * stores the player list and fills the recycled ItemList. getListItem binds rows to _players by
 * index, so sortPlayers calls showItems after reordering. Tapping a row with nonzero condition
 * calls setupField with the current gameMode and closes the popup; a row with zero condition shows
 * an alert instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using model.data.training;
using view.common;
using controller.popup;
using view.field;
using model.data.team;
using System.Linq;

namespace view.popup
{
    public class FlickShotModePopupVP : MonoBehaviour, IItemListRecycleHandler
    {
        [HideInInspector]
        public Button closeBtn;
        public PopupBack popupBack;

        public Toggle cornerBtn;
        public Toggle freekickBtn;
        public Toggle penaltyBtn;
        public Toggle passBtn;

        public Button sortPositionsBtn;
        public Button sortOverallBtn;
        public Button sortNoBtn;
        public Button sortNameBtn;
        public Button sortCondBtn;
        public Button sortHealthBtn;
        public Button sortMentalBtn;

        public CommonPlayerListItem playerListItemSample;
        public ItemList playerList;

        /// <summary>
        /// The previously pressed sort button; pressing it again reverses the list instead of
        /// sorting it anew.
        /// </summary>
        private Button _lastSortBtn;

        /// <summary>
        /// Buttons whose listeners init adds and OnDestroy removes.
        /// </summary>
        private List<Button> _sortBtnList;
        private List<Player> _players;

        /// <summary>
        /// Found once in Awake; used to mark the current player and to start the chosen mode.
        /// </summary>
        private FlickShotSceneVP _flickShotVP;

        /// <summary>
        /// The chosen mode. It is set before init to choose which toggle starts on, then kept in
        /// step by the toggle listeners.
        /// </summary>
        public SpecialTrainingType gameMode;

        private void Awake()
        {
            closeBtn = popupBack.closeBtn;
            _flickShotVP = FindObjectOfType<FlickShotSceneVP>();
        }

        public void init()
        {
            _sortBtnList = new List<Button>()
            {
                sortPositionsBtn, sortOverallBtn, sortNoBtn, sortNameBtn, sortCondBtn
            };

            // The template stays hidden; only its clones are shown.
            playerListItemSample.gameObject.SetActive(false);

            // Registers this popup as the recycling row source, with one column of rows.
            playerList.id = 0;
            playerList.listDelegate = this;
            playerList.colmCount = 1;
            playerList.fixedItemSize = new Vector2(0, 130);

            sortPositionsBtn.onClick.AddListener(() =>
            {
                sortPlayers(sortPositionsBtn);
            });
            sortOverallBtn.onClick.AddListener(() =>
            {
                sortPlayers(sortOverallBtn);
            });
            sortNoBtn.onClick.AddListener(() =>
            {
                sortPlayers(sortNoBtn);
            });
            sortNameBtn.onClick.AddListener(() =>
            {
                sortPlayers(sortNameBtn);
            });
            sortCondBtn.onClick.AddListener(() =>
            {
                sortPlayers(sortCondBtn);
            });

            // Each listener writes only on selection, so the off event from the previous mode
            // toggle leaves gameMode unchanged.
            cornerBtn.onValueChanged.AddListener(delegate(bool selected)
            {
                if (selected)
                {
                    gameMode = SpecialTrainingType.Corner;
                }
            });

            freekickBtn.onValueChanged.AddListener(delegate (bool selected)
            {
                if (selected)
                {
                    gameMode = SpecialTrainingType.Freekick;
                }
            });

            penaltyBtn.onValueChanged.AddListener(delegate (bool selected)
            {
                if (selected)
                {
                    gameMode = SpecialTrainingType.Penalty;
                }
            });

            passBtn.onValueChanged.AddListener(delegate (bool selected)
            {
                if (selected)
                {
                    gameMode = SpecialTrainingType.Pass;
                }
            });
            // The listeners are attached first, so switching the matching toggle on passes through
            // them and sets gameMode to the value it already has. Values without a case leave the
            // toggles as they are.
            switch (gameMode)
            {
                case SpecialTrainingType.Corner:
                    cornerBtn.isOn = true;
                    break;

                case SpecialTrainingType.Pass:
                    passBtn.isOn = true;
                    break;

                case SpecialTrainingType.Freekick:
                    freekickBtn.isOn = true;
                    break;

                case SpecialTrainingType.Penalty:
                    penaltyBtn.isOn = true;
                    break;
            }
        }

        private void OnDestroy()
        {
            for (int i = 0; i < _sortBtnList.Count; i++)
            {
                _sortBtnList[i].onClick.RemoveAllListeners();
            }
            cornerBtn.onValueChanged.RemoveAllListeners();
            freekickBtn.onValueChanged.RemoveAllListeners();
            passBtn.onValueChanged.RemoveAllListeners();
            penaltyBtn.onValueChanged.RemoveAllListeners();

            Object.Destroy(playerListItemSample.gameObject);
        }

        public void updatePage(List<Player> players)
        {
            // Stores the list that getListItemCount and getListItem index into, then redraws.
            _players = players;
            playerList.showItems(0f);
        }

        void sortPlayers(Button sortBtn)
        {
            // Example: tapping overall sorts ascending, and tapping it again reverses to
            // descending. Tapping name afterwards sorts ascending by name from scratch.
            if (sortBtn == _lastSortBtn)
            {
                _players.Reverse();
            }
            else
            {
                if (sortBtn == sortPositionsBtn)
                {
                    // Positions sort by each player's first entry only.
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
            }

            _lastSortBtn = sortBtn;

            // Redraws from the top so the rows rebind to the new order.
            playerList.showItems(0f);
        }

        #region IItemListRecycleHandler implementation

        public int getListItemCount(int listId)
        {
            return _players.Count;
        }

        /// <summary>
        /// With no item given, a new active clone is returned without data. With an item given,
        /// that item is rebound to _players[index].
        /// </summary>
        public GameObject getListItem(int listId, int index, GameObject itemWillUpdate)
        {
            CommonPlayerListItem playerItem;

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

                // Shows the selected mark only on the row whose player id matches the player
                // currently set in the scene.
                if (_flickShotVP.playerData != null && _flickShotVP.playerData.id == playerItem.playerData.id)
                {
                    playerItem.transform.Find("selectedImg").gameObject.SetActive(true);
                }
                else
                {
                    playerItem.transform.Find("selectedImg").gameObject.SetActive(false);
                }

                // Recycled rows keep earlier listeners, so these are cleared before the listener
                // for this player is added.
                playerItem.checkClickAreaBtn.onClick.RemoveAllListeners();
                playerItem.checkClickAreaBtn.onClick.AddListener(delegate
                {
                    // The closure reads playerData at tap time. A player with condition 0 gets an
                    // alert, and the scene is left unchanged.
                    if (playerItem.playerData.condition == 0)
                    {
                        var popup = new AlertPopupVC(AlertTypes.OK_DESCRIPTION, "INFO", "ALERT_NO_PLAYER_CONDITION", false);
                        GameManager.instance.popupManager.show(popup, false);
                        return;
                    }
                    _flickShotVP.setupField(gameMode, playerItem.playerData);
                    // Invokes the close button so the popup closes the same way as on a user tap.
                    closeBtn.onClick.Invoke();
                });
            }

            return playerItem.gameObject;
        }

        #endregion
    }
}
