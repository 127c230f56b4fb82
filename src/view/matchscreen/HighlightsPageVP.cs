/*
 * Builds the match highlights feed. Each stored event group is filtered down to the notable event
 * types. The kept events become list items, made by a coroutine that instantiates one clone of the
 * hidden sample item per frame. updatePage stops any running builds, empties the list and replays
 * every group through addEventGroup, so it can be called repeatedly; addEventGroup can also be
 * called on its own to append a single group. A whistle in a group also sets the match-period
 * label, and updateViaChanges refreshes only the two score texts. init must run first, since it
 * wires the list and hides the sample.
 */
using model.data.match;
using model.data.team;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace view.matchscreen
{
    public class HighlightsPageVP : MonoBehaviour, IViewPresenter, view.common.IItemListHandler
    {
        public view.common.ItemList eventList;
        public MatchEventListItem eventItemSample;
        public Text homeScoreTxt;
        public Text visitorScoreTxt;
        public Text timeStatTxt;

        /// <summary>
        /// Match last passed to updatePage; createItems reads its home team id and updateViaChanges
        /// its scores, so updatePage must run before either.
        /// </summary>
        Match _match;

        public HighlightsPageVP()
        {

        }

        void onDestroy()
        {
            StopAllCoroutines();
            // view items that created are no longer needed
            Object.Destroy(eventItemSample.gameObject);
        }

        /// <summary>
        /// Sets up the list as a single column of fixed 300 by 120 items with this presenter as its
        /// delegate, and shows the not-started label until a whistle event replaces it.
        /// </summary>
        public void init()
        {
            eventItemSample.gameObject.SetActive(false); // it shouldnt be seen
            eventList.listDelegate = this;
            eventList.colmCount = 1;
            eventList.fixedItemSize = new Vector2(300, 120);

            timeStatTxt.text = "STARTING_SOON".Translate();
        }

        public void updatePage(Match match)
        {
            _match = match;

            // Stops the groups still being added and clears the list so a second full update does
            // not duplicate items; the feed is rebuilt from every stored group.
            StopAllCoroutines();
            eventList.removeItems(); // remove any previously created items

            for (int i = 0; i < match.event_groups.Count; i++)
            {
                addEventGroup(match.event_groups[i]);
            }

            updateViaChanges();
        }

        public void updateViaChanges(List<string> changes = null)
        {
            homeScoreTxt.text = _match.home_score.ToString();
            visitorScoreTxt.text = _match.visitor_score.ToString();
        }

        /// <summary>
        /// Reports how many items the list already holds; listId is ignored because this presenter
        /// feeds one list.
        /// </summary>
        public int getListItemCount(int listId)
        {
            return eventList.getAllItems().Count;
        }

        public GameObject getListItem(int listId, int index)
        {
            return null;
        }

        /// <summary>
        /// Add an event group -> event list item needs team info to be added
        /// </summary>
        /// <param name="eventGroup"></param>
        public void addEventGroup(MatchEventGroup eventGroup)
        {
            // Copies only the minute and the kept events into a fresh group, so the caller's group
            // is left unfiltered. For example, a group at minute 23 holding a goal and an event of
            // any unlisted type yields a group at minute 23 holding just the goal.
            MatchEventGroup newEventGroup = new MatchEventGroup();
            newEventGroup.minute = eventGroup.minute;

            // If a group holds several WHISTLE events, the last one seen wins, since each
            // overwrites this.
            MatchEvent whistleEvent = null;
            for(int i = 0; i<eventGroup.events.Count; i++)
            {
                if(eventGroup.events[i].type == "GOAL" 
                    || eventGroup.events[i].type == "INJURY"
                    || eventGroup.events[i].type == "RED_CARD"
                    || eventGroup.events[i].type == "YELLOW_CARD"
                    || eventGroup.events[i].type == "PENALTY"
                    || eventGroup.events[i].type == "REPLACE_PROCESS"
                    || eventGroup.events[i].type == "WHISTLE"
                )
                {
                    newEventGroup.events.Add(eventGroup.events[i]);

                    if (eventGroup.events[i].type == "WHISTLE")
                        whistleEvent = eventGroup.events[i];
                }
            }

            // Items are created over later frames, so the label update below takes effect before
            // most of this group's items appear.
            StartCoroutine(createItems(newEventGroup));

            // update time stat
            if (whistleEvent != null)
            {
                // A state not listed here leaves the label unchanged.
                switch (whistleEvent.state)
                {
                    case MatchEvent.STATE_TYPE_FIRST_HALF:
                        timeStatTxt.text = "FIRST_HALF".Translate();
                        break;

                    case MatchEvent.STATE_TYPE_FIRST_HALF_BREAK:
                        timeStatTxt.text = "FIRST_HALF_BREAK".Translate();
                        break;

                    case MatchEvent.STATE_TYPE_SECOND_HALF:
                        timeStatTxt.text = "SECOND_HALF".Translate();
                        break;

                    case MatchEvent.STATE_TYPE_SECOND_HALF_BREAK:
                        timeStatTxt.text = "SECOND_HALF_BREAK".Translate();
                        break;

                    case MatchEvent.STATE_TYPE_ADDITIONAL_FIRST_HALF:
                        timeStatTxt.text = "FIRST_ADDITION_TIME".Translate();
                        break;

                    case MatchEvent.STATE_TYPE_ADDITIONAL_FIRST_HALF_BREAK:
                        timeStatTxt.text = "FIRST_ADDITION_TIME_BREAK".Translate();
                        break;

                    case MatchEvent.STATE_TYPE_ADDITIONAL_SECOND_HALF:
                        timeStatTxt.text = "SECOND_ADDITION_TIME".Translate();
                        break;

                    case MatchEvent.STATE_TYPE_ADDITIONAL_SECOND_HALF_BREAK:
                        timeStatTxt.text = "SECOND_ADDITION_TIME_BREAK".Translate();
                        break;

                    case MatchEvent.STATE_TYPE_PENALTY_KICKS:
                        timeStatTxt.text = "PENALTY_KICKS".Translate();
                        break;

                    case MatchEvent.STATE_TYPE_END_OF_MATCH:
                        timeStatTxt.text = "MATCH_FINISHED".Translate();
                        break;
                }
            }
        }

        /// <summary>
        /// Instantiates one clone of the sample for each kept event. It passes the group minute and
        /// the home team id so each item can place itself on the home or visitor side. It then
        /// realigns, rescales and scrolls the list. An empty group adds nothing but still realigns
        /// the list.
        /// </summary>
        System.Collections.IEnumerator createItems(MatchEventGroup eventGroup)
        {
            for(int i=0; i< eventGroup.events.Count; i++)
            {
                MatchEventListItem item = Instantiate(eventItemSample);
                item.gameObject.SetActive(true);
                item.matchEvent = eventGroup.events[i];
                item.minute = eventGroup.minute;
                item.homeTeamId = _match.home;
                item.show();
                eventList.addItem(item.gameObject);

                yield return null; // wait for next frame since there may be a lot of event to load
            }
            
            eventList.alignItems();

            eventList.calcScale();
            // Runs at the end of every group's build, so each finished group resets the scroll
            // position.
            eventList.verticalNormalizedPosition = 0;
        }
    }
}
