/*
 * Shows a match's key events as a single-column list of rows along with the final score. Rows are
 * not built through getListItem: updatePage clears the list, filters each event group down to the
 * GOAL, INJURY, card, PENALTY, REPLACE_PROCESS and WHISTLE types, and adds one row per kept event
 * directly. init must run before updatePage, as it hides the template and configures the list.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using controller.popup;
using model.data.match;
using view.common;
using view.matchscreen;

namespace view.popup.matchhistory
{
    public class HighlightsPageVP : MonoBehaviour, IViewPresenter, IItemListHandler
    {
        public ItemList eventList;
        public MatchEventListItem eventItemSample;

     

        public Text homeScoreTxt;
        public Text visitorScoreTxt;

        Match _match;

        void onDestroy(){
            StopAllCoroutines();
            Destroy(eventItemSample.gameObject);
        }

        public void init(){
            eventItemSample.gameObject.SetActive(false);

            eventList.listDelegate = this;
            eventList.colmCount = 1;
            eventList.fixedItemSize = new Vector2(300, 120);
        }

        public void updatePage(Match match){
            _match = match;
            eventList.removeItems();

            for (int i = 0; i < match.event_groups.Count; i++)
            {
                addEventGroup(match.event_groups[i]);
            }

            homeScoreTxt.text = _match.home_score.ToString();
            visitorScoreTxt.text = _match.visitor_score.ToString();

            // Final layout pass after all groups are added; scroll position 0 is set last,
            // overriding the 1 left by each createItem call.
            eventList.alignItems();
            eventList.calcScale();
            eventList.verticalNormalizedPosition = 0;
        }


        #region Implemented IItemListHandler
        /// <summary>
        /// Counts the rows already added, since rows enter the list directly rather than through
        /// getListItem.
        /// </summary>
        public int getListItemCount (int listId)
        {
            return eventList.getAllItems().Count;
        }

        public GameObject getListItem (int listId, int index)
        {
            return null;
        }
        #endregion


        #region Pitch Group
        public void addEventGroup(MatchEventGroup eventGroup){
            // The new group keeps the source minute but only the listed event types; a group with
            // none of them yields no rows.
            MatchEventGroup newEventGroup = new MatchEventGroup();
            newEventGroup.minute = eventGroup.minute;
            for(int i = 0 ; i < eventGroup.events.Count ; i++){
                if(eventGroup.events[i].type == "GOAL" || eventGroup.events[i].type == "INJURY" || eventGroup.events[i].type == "RED_CARD" || eventGroup.events[i].type == "YELLOW_CARD" || eventGroup.events[i].type == "PENALTY" || eventGroup.events[i].type == "REPLACE_PROCESS" || eventGroup.events[i].type == "WHISTLE"){
                    newEventGroup.events.Add(eventGroup.events[i]);
                }
            }

            createItem(newEventGroup);
        }

        void createItem(MatchEventGroup eventGroup){
            for(int i = 0 ; i < eventGroup.events.Count ; i++){
                MatchEventListItem eventListItem = Instantiate(eventItemSample);
                eventListItem.gameObject.SetActive(true);
                // Each row carries its group's minute and the home team id read from _match, so
                // updatePage must set _match before adding groups.
                eventListItem.matchEvent = eventGroup.events[i];
                eventListItem.minute = eventGroup.minute;
                eventListItem.homeTeamId = _match.home;
                eventListItem.show();
                eventList.addItem(eventListItem.gameObject, -1);
            }

                
            eventList.alignItems();
            eventList.verticalNormalizedPosition = 1;
        }

        #endregion


    }
}
