/*
 * Lists a team's players in a sortable recycling list and draws each formation slot as a numbered,
 * coloured marker on a pitch panel. init wires five sort buttons, hides the two templates and
 * registers the list delegate. updatePage stores the players, resets the sort state, redraws the
 * list and builds the pitch from the first player's team. sortPlayers reorders the stored list,
 * and the list reads it back through getListItemCount and getListItem. All of these share _players
 * and _lastSortBtn, so updatePage must run before any sort or list callback.
 */
namespace view.popup.teamdetail
{
    using controller.popup;
    using model.data;
    using model.data.team;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using view.common;

    public class TeamDetailPlayersPageVP : MonoBehaviour, IViewPresenter, IItemListRecycleHandler, IBaseItemListHandler
    {
        public ItemList playerList;
        public CommonPlayerListItem playerListItemSample;
        public Text teamNameTxt;
        public Button sortNoBtn;
        public Button sortNameBtn;
        public Button sortOverallBtn;
        public Button sortCondBtn;
        public Button sortPositionsBtn;
        public ClubLogo teamLogo;
        public Transform positionPitchPanel;
        public GameObject pitchPosItemSample;
        private Button _lastSortBtn;
        private List<Player> _players;
        /// <summary>
        /// Marker colours by formation row: row 0 uses the first, rows 1 and 2 the second, rows 3
        /// and 4 the third, and any other row the fourth.
        /// </summary>
        public string[] pitchItemColors = new string[] { "#3776B8FF", "#55AC6BFF", "#FFBB2CFF", "#FF5D61FF" };

        private void OnDestroy()
        {
            this.sortNoBtn.onClick.RemoveAllListeners();
            this.sortNameBtn.onClick.RemoveAllListeners();
            this.sortCondBtn.onClick.RemoveAllListeners();
            this.sortOverallBtn.onClick.RemoveAllListeners();
            this.sortPositionsBtn.onClick.RemoveAllListeners();
            // Both templates belong to this page and are destroyed with it.
            UnityEngine.Object.Destroy(this.pitchPosItemSample.gameObject);
            UnityEngine.Object.Destroy(this.playerListItemSample.gameObject);
        }

        public void init()
        {
            this.sortPositionsBtn.onClick.AddListener(delegate {
                this.sortPlayers(this.sortPositionsBtn);
            });
            this.sortNoBtn.onClick.AddListener(delegate {
                this.sortPlayers(this.sortNoBtn);
            });
            this.sortNameBtn.onClick.AddListener(delegate {
                this.sortPlayers(this.sortNameBtn);
            });
            this.sortCondBtn.onClick.AddListener(delegate {
                this.sortPlayers(this.sortCondBtn);
            });
            this.sortOverallBtn.onClick.AddListener(delegate {
                this.sortPlayers(this.sortOverallBtn);
            });
            this.pitchPosItemSample.gameObject.SetActive(false);
            this.playerListItemSample.gameObject.SetActive(false);
            this.initLists();
        }

        private void initLists()
        {
            this.playerList.listDelegate = this;
            // One column with rows 130 high.
            this.playerList.colmCount = 1;
            this.playerList.fixedItemSize = new Vector2(0f, 130f);
        }

        public void updatePage(List<Player> players)
        {
            this._players = players;
            // The new list is unsorted, so the next press of any column sorts it.
            this._lastSortBtn = null;
            this.playerList.showItems(0f, -1f);
            // The team name, logo and formation all come from the first player, so the list must
            // have at least one player.
            this.teamNameTxt.text = this._players[0].teamObj.clubObj.name;
            this.teamLogo.show(this._players[0].teamObj.clubObj.kit);
            List<Formation> formation = this._players[0].teamObj.formation;
            Rect rect = this.positionPitchPanel.GetComponent<RectTransform>().rect;
            for (int i = 0; i < formation.Count; i++)
            {
                // Adds one marker per formation entry under the panel. The number shown is looked
                // up through the player proxy by the entry's player_id.
                GameObject pitchMarker = UnityEngine.Object.Instantiate(this.pitchPosItemSample);
                pitchMarker.SetActive(true);
                pitchMarker.transform.GetComponentInChildren<Text>().text = GameManager.instance.playerProxy.getDataById(formation[i].player_id).number.ToString();
                pitchMarker.transform.SetParent(this.positionPitchPanel);
                // The scale is reset after reparenting so the marker keeps unit scale inside the
                // panel.
                pitchMarker.transform.localScale = Vector3.one;
                // Maps grid cells to panel coordinates: 90 units per column with x shifted by 2,
                // and 120 units per row. For example, x 0, y 1 gives (215, 165), and x -2, y 0
                // gives (35, 45).
                pitchMarker.transform.localPosition = new Vector3((formation[i].x + 2) * 90 + 35, 120 * formation[i].y + 45, 0f);
                Color color = new Color();
                if (formation[i].y == 0)
                {
                    ColorUtility.TryParseHtmlString(this.pitchItemColors[0], out color);
                }
                else if ((formation[i].y == 1) || (formation[i].y == 2))
                {
                    ColorUtility.TryParseHtmlString(this.pitchItemColors[1], out color);
                }
                else if ((formation[i].y == 3) || (formation[i].y == 4))
                {
                    ColorUtility.TryParseHtmlString(this.pitchItemColors[2], out color);
                }
                else
                {
                    ColorUtility.TryParseHtmlString(this.pitchItemColors[3], out color);
                }
                pitchMarker.GetComponentInChildren<Image>().color = color;
            }
            this.positionPitchPanel.gameObject.SetActive(true);
        }

        public int getListItemCount(int listId)
        {
            return this._players.Count;
        }

        public GameObject getListItem(int listId, int index, GameObject itemWillUpdated)
        {
            Player player = this._players[index];
            CommonPlayerListItem playerItem = null;
            // A new row is only cloned and activated here. A row passed back by the list is filled
            // with the player at index and gets its detail button rewired.
            if (itemWillUpdated == null)
            {
                playerItem = UnityEngine.Object.Instantiate(this.playerListItemSample);
                playerItem.gameObject.SetActive(true);
            }
            else
            {
                playerItem = itemWillUpdated.GetComponent<CommonPlayerListItem>();
                playerItem.playerData = player;
                playerItem.refresh();
                // Old listeners are removed first so a reused row never opens an earlier player;
                // the closure captures the player for this index.
                playerItem.transform.Find("detailBtn").GetComponent<Button>().onClick.RemoveAllListeners();
                playerItem.transform.Find("detailBtn").GetComponent<Button>().onClick.AddListener(delegate {
                    PlayerDetailPopupVC vc = new PlayerDetailPopupVC {
                        playerId = player.id
                    };
                    GameManager.instance.popupManager.show(vc, false);
                });
            }
            return playerItem.gameObject;
        }

        /// <summary>
        /// Pressing the same button twice reverses the current order. Any other button sorts
        /// ascending by its own key. For example, Name gives A to Z, Name again gives Z to A, and
        /// then Overall gives the lowest overall first.
        /// </summary>
        private void sortPlayers(Button sortBtn)
        {
            if (sortBtn == this._lastSortBtn)
            {
                this._players.Reverse();
            }
            else if (sortBtn == this.sortPositionsBtn)
            {
                // Sorts by each player's first position only, so positions must have at least one
                // entry.
                this._players = (from o in this._players orderby o.positions[0] select o).ToList();
            }
            else if (sortBtn == this.sortNameBtn)
            {
                this._players = (from o in this._players orderby o.name select o).ToList();
            }
            else if (sortBtn == this.sortNoBtn)
            {
                this._players = (from o in this._players orderby o.number select o).ToList();
            }
            else if (sortBtn == this.sortCondBtn)
            {
                this._players = (from o in this._players orderby o.condition select o).ToList();
            }
            else if (sortBtn == this.sortOverallBtn)
            {
                this._players = (from o in this._players orderby o.overall select o).ToList();
            }
            // Stored after every press, so a third press on the same button reverses the list
            // back.
            this._lastSortBtn = sortBtn;
            this.playerList.showItems(0f, -1f);
        }
    }
}
