/*
 * Drives a popup that lists players for an ability training, lets the user pick a level on a
 * slider and sort the list, and marks which players can afford the training's condition cost. init
 * fills the stat labels and wires the sort buttons and the slider. It also hands this object to
 * the ItemList as its handler, so the list calls getListItemCount and getListItem to build one row
 * per entry in players. Every slider change or sort reruns updateList, which pushes the current
 * integer level to each row. isPlayerAvailable is the shared test behind trainingComplete and both
 * id lists, and it reads the slider too, so their results depend on its current value.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using view.popup.training;
using view.common;
using model.data.team;
using model.data.training;
using DG.Tweening;

namespace view.popup.training
{
    public class TrainingPopupVP : MonoBehaviour, IItemListHandler
    {

        [HideInInspector]
        public Button closeBtn;
        [HideInInspector]
        public Text titleTxt;

        public PopupBack popupBack;

        public Button startBtn;
        public ItemList playerList;
        public TrainingPopupPlayerListItem itemSample;
        public Slider levelSlider;

        public Text conditionTxt;

        public Text inProgressTxt;
        public Image inProgressImg;
        public Transform inProgressBar;

        public Button sortNoBtn;
        public Button sortNameBtn;
        public Button sortAttBtn;
        public Button sortDefBtn;
        public Button sortDrbBtn;
        public Button sortPassBtn;
        public Button sortPhyBtn;
        public Button sortSetBtn;
        public Button sortShtBtn;
        public Button sortSpdBtn;
        public Button sortGKBtn;

        public Text attValue;
        public Text defValue;
        public Text drbValue;
        public Text pasValue;
        public Text phyValue;
        public Text setValue;
        public Text shtValue;
        public Text spdValue;
        public Text gkValue;

        /// <summary>
        /// Remembers the last sort button clicked, so a second click on the same button reverses
        /// the current order instead of sorting again; it starts null, so the first click on any
        /// button always sorts.
        /// </summary>
        Button _lastSortBtn;

        [HideInInspector]
        public AbilityTraining training;

        /// <summary>
        /// Rows and id lists read this list by index, and sortPlayers may replace it with a new
        /// sorted list.
        /// </summary>
        [HideInInspector]
        public List<Player> players;

        /// <summary>
        /// Copies the close button and title label from popupBack; init writes titleTxt, so init
        /// must run after Awake has run.
        /// </summary>
        void Awake()
        {
            closeBtn = popupBack.closeBtn;
            titleTxt = popupBack.titleTxt;
        }

        public void init(List<Player> players, AbilityTraining training)
        {
            // Sets a fixed row height of 175; listDelegate must be set before showItems so the
            // list calls back into this object for counts and rows.
            playerList.fixedItemSize = new Vector2(0, 175);
            playerList.listDelegate = this;
            // The sample row is only a template cloned by getListItem, so it stays hidden.
            itemSample.gameObject.SetActive(false);
            inProgressBar.gameObject.SetActive(false);

            titleTxt.text = training.name;
            startBtn.GetComponentInChildren<Text>().text = "TRAINING_START".Translate();

            // The popup keeps this list itself; reversing a sort reorders the caller's list too.
            this.players = players;
            this.training = training;

            // Each label shows the training's gain for one attribute, e.g. attack_xp 5 gives "+
            // %5".
            attValue.text = "+ %" + training.attack_xp;
            defValue.text = "+ %" + training.defense_xp;
            drbValue.text = "+ %" + training.dribbling_xp;
            pasValue.text = "+ %" + training.pass_xp;
            phyValue.text = "+ %" + training.physical_xp;
            setValue.text = "+ %" + training.set_xp;
            shtValue.text = "+ %" + training.shoot_xp;
            spdValue.text = "+ %" + training.speed_xp;
            gkValue.text = "+ %" + training.gk_xp;

            // Each sort button passes its own Button, which sortPlayers compares with
            // _lastSortBtn, and the name of one Player field to sort by.
            sortNoBtn.onClick.AddListener(delegate ()
            {
                sortPlayers(sortNoBtn, PropertyUtil.GetName<Player>(p => players[0].number));
            });

            sortNameBtn.onClick.AddListener(delegate ()
            {
                sortPlayers(sortNameBtn, PropertyUtil.GetName<Player>(p => players[0].name));
            });

            sortAttBtn.onClick.AddListener(delegate ()
            {
                sortPlayers(sortAttBtn, PropertyUtil.GetName<Player>(p => players[0].attack_xp));
            });

            sortDefBtn.onClick.AddListener(delegate ()
            {
                sortPlayers(sortDefBtn, PropertyUtil.GetName<Player>(p => players[0].defense_xp));
            });

            sortDrbBtn.onClick.AddListener(delegate ()
            {
                sortPlayers(sortDrbBtn, PropertyUtil.GetName<Player>(p => players[0].dribbling_xp));
            });

            sortPassBtn.onClick.AddListener(delegate ()
            {
                sortPlayers(sortPassBtn, PropertyUtil.GetName<Player>(p => players[0].pass_xp));
            });

            sortPhyBtn.onClick.AddListener(delegate ()
            {
                sortPlayers(sortPhyBtn, PropertyUtil.GetName<Player>(p => players[0].physical_xp));
            });

            sortSetBtn.onClick.AddListener(delegate ()
            {
                sortPlayers(sortSetBtn, PropertyUtil.GetName<Player>(p => players[0].set_xp));
            });

            sortShtBtn.onClick.AddListener(delegate ()
            {
                sortPlayers(sortShtBtn, PropertyUtil.GetName<Player>(p => players[0].shoot_xp));
            });

            sortSpdBtn.onClick.AddListener(delegate ()
            {
                sortPlayers(sortSpdBtn, PropertyUtil.GetName<Player>(p => players[0].speed_xp));
            });

            sortGKBtn.onClick.AddListener(delegate ()
            {
                sortPlayers(sortGKBtn, PropertyUtil.GetName<Player>(p => players[0].gk_xp));
            });              

            // The value argument is ignored; updateList reads the slider itself and truncates it
            // to an int, so 2.7 counts as level 2.
            levelSlider.onValueChanged.AddListener((float value) =>
            {
                updateList();
            });

            // Builds the rows from index 0 before updateList, which only touches rows that already
            // exist.
            playerList.showItems(0, -1);
            updateList();
        }

        /// <summary>
        /// Clears slider and button listeners and destroys the template row.
        /// </summary>
        void OnDestroy()
        {
            levelSlider.onValueChanged.RemoveAllListeners();

            closeBtn.onClick.RemoveAllListeners();
            startBtn.onClick.RemoveAllListeners();
            sortNoBtn.onClick.RemoveAllListeners();
            sortNameBtn.onClick.RemoveAllListeners();
            sortAttBtn.onClick.RemoveAllListeners();
            sortDefBtn.onClick.RemoveAllListeners();
            sortDrbBtn.onClick.RemoveAllListeners();
            sortPassBtn.onClick.RemoveAllListeners();
            sortPhyBtn.onClick.RemoveAllListeners();
            sortSetBtn.onClick.RemoveAllListeners();
            sortShtBtn.onClick.RemoveAllListeners();
            sortSpdBtn.onClick.RemoveAllListeners();            

            Destroy(itemSample.gameObject);
        }

        /// <summary>
        /// listId is ignored because the popup drives a single list, sized by players.
        /// </summary>
        public int getListItemCount(int listId)
        {
            return players.Count;
        }

        public GameObject getListItem(int listId, int index)
        {            
            // Clones the hidden template and activates the copy; the list takes the returned
            // object as the row for this index.
            TrainingPopupPlayerListItem item = Instantiate(itemSample);
            item.gameObject.SetActive(true);
            item.init(players[index], training);
            return item.gameObject;
        }        

        /// <summary>
        /// Applies the chosen level to each row whose player passes isPlayerAvailable, then hides
        /// the start button and slider while a progress bar plays; the level is read before the
        /// slider is reset, so rows get the level chosen at start.
        /// </summary>
        public void trainingComplete()
        {
            startBtn.gameObject.SetActive(false);
            levelSlider.gameObject.SetActive(false);

            var items = playerList.getAllItems();
            foreach (var item in items)
            {
                TrainingPopupPlayerListItem tpItem = item.GetComponent<TrainingPopupPlayerListItem>();
                if (isPlayerAvailable(tpItem.player))
                {
                    tpItem.applyTraining((int)levelSlider.value);
                }       
            }

            inProgressBar.gameObject.SetActive(true);
            inProgressTxt.text = "INPROGRESS".Translate();
            // The bar grows to full width over 2 seconds and shows the completed text, then after
            // a 3 second delay snaps back to zero width in 0.01 seconds before the controls
            // return.
            inProgressImg.transform.DOScaleX(1f, 2f).OnComplete(delegate ()
            {
                inProgressTxt.text = "COMPLETED".Translate();
                inProgressImg.transform.DOScaleX(0f, .01f).SetDelay(3f).OnComplete(delegate ()
                {
                    startBtn.GetComponentInChildren<Text>(true).text = "RETRAIN".Translate();
                    inProgressBar.gameObject.SetActive(false);
                    startBtn.gameObject.SetActive(true);
                    levelSlider.gameObject.SetActive(true);
                    // Resetting to 0 fires onValueChanged when the value actually changes, which
                    // also calls updateList; the direct call below still refreshes rows when the
                    // slider was already at 0.
                    levelSlider.value = 0;
                    updateList();
                });
            });
        }

        public void updateList()
        {
            int level = (int)levelSlider.value;

            var items = playerList.getAllItems();
            // Shows the total condition cost for the level, e.g. require.condition 5 at level 2
            // gives "% 10".
            conditionTxt.text = "% " + training.require.condition * level;

            for (int i = 0; i < items.Count; i++)
            {
                // Each row gets the same level for both its attribute preview and its condition
                // bar.
                items[i].GetComponent<TrainingPopupPlayerListItem>().showAttrLists(level);
                items[i].GetComponent<TrainingPopupPlayerListItem>().updateConditionBar(false, level);
            }
        }

        /// <summary>
        /// Sorts ascending by the named field, or reverses the current order when the same button
        /// is clicked twice in a row; ties keep their previous relative order because OrderBy is
        /// stable.
        /// </summary>
        void sortPlayers(Button sortBtn, string sortFieldName)
        {
            if (sortBtn == _lastSortBtn)
            {
                players.Reverse();
            }
            else
            {
                // The name passed in must match a public field of Player, because it is resolved
                // by reflection here.
                var fieldInfo = typeof(Player).GetField(sortFieldName);
                // OrderBy builds a new list, so after this players no longer refers to the list
                // passed to init; field values are compared as boxed objects through the default
                // comparer.
                players = players.OrderBy((p) => fieldInfo.GetValue(p)).ToList();
            }
            _lastSortBtn = sortBtn;

            // Scrolls back to the top so the reordered list is shown from its first row. The rows
            // are built at once, so updateList below reaches every one of them.
            playerList.verticalNormalizedPosition = 1f;
            playerList.showItems(0, -1);
            updateList();
        }

        /// <summary>
        /// Collects ids of players passing isPlayerAvailable at the current slider level, in the
        /// current list order; getUnavailablePlayers returns the rest, so at a given level each
        /// player's id lands in exactly one of the two lists.
        /// </summary>
        public List<int> getAvailablePlayers()
        {
            List<int> playerIds = new List<int>();

            for (int i = 0; i < players.Count; i++)
            {
                if (!isPlayerAvailable(players[i]))
                    continue;

                playerIds.Add(players[i].id);
            }

            return playerIds;
        }

        /// <summary>
        /// Complement of getAvailablePlayers, using the same order and the same slider level.
        /// </summary>
        public List<int> getUnavailablePlayers()
        {
            List<int> playerIds = new List<int>();

            for (int i = 0; i < players.Count; i++)
            {
                if (isPlayerAvailable(players[i]))
                    continue;

                playerIds.Add(players[i].id);
            }

            return playerIds;
        }

        public bool isPlayerAvailable(Player player)
        {
            // Uses the truncated slider level, the same as updateList, so the shown cost and this
            // check agree.
            int level = (int)levelSlider.value;
            // The cost scales linearly with level, so at level 0 every member with at least the
            // settings' minimum condition qualifies.
            int conditionCost = training.require.condition * level;

            // A member qualifies only if at least player_min_attribute (30) condition would remain
            // after paying the cost. With require.condition 10 at level 3 the cost is 30, so 60
            // qualifies (30 left) and 59 does not (29 left).
            if (player.condition - conditionCost < GameManager.instance.settingsProxy.data.player_min_attribute)
                return false;

            return true;
        }
    }
}
