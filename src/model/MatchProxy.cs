/*
 * Holds the state of a single current match. It clears the match's event groups when an update
 * carries a different match id. Incoming event groups are appended, and subscribers are notified
 * through onEventGroupAdded. init must run first to put the proxy in single-object mode, which the
 * match property relies on.
 */
using model.data;
using model.data.league;
using model.data.match;
using model.data.team;
using SimpleJSON;

namespace model
{
    public class MatchProxy : BaseProxy<Match>
    {
        public delegate void EventGroupAddedDelegate(MatchEventGroup eventGroup);
        public EventGroupAddedDelegate onEventGroupAdded;

        public MatchProxy()
        {
        }

        public override string name { get { return "match_state"; } }

        public Match match { get { return dataSingle; } }

        public void init()
        {
            isSingle = true;
        }

        protected override void updateAsObject(JSONClass json)
        {
            // The id must be captured before the base update overwrites the match, otherwise a
            // change of match could not be detected and the old match's event groups would carry
            // over.
            int current_match_id = match.match_id;
            base.updateAsObject(json);
            if (match.match_id != current_match_id)
            {
                match.event_groups.Clear();
            }
        }

        /// <summary>
        /// The payload's "event_group" object is deserialized into a new group. The group is added
        /// to the match before the callback fires, so handlers already see it in
        /// match.event_groups.
        /// </summary>
        public void addNewMatchEventGroup(JSONNode eventGroupJSON)
        {
            MatchEventGroup matchEventGroup = new MatchEventGroup();
            SimpleJSONSerializer.deserialize(eventGroupJSON["event_group"].AsObject, matchEventGroup);
            match.event_groups.Add(matchEventGroup);
            if(onEventGroupAdded != null)
            {
                onEventGroupAdded(matchEventGroup);
            }
        }

    }
}
