/*
 * Keeps inbox messages and lists those dated after a given time, which by default is the last-read
 * time saved in PlayerPrefs.
 */
using System.Collections.Generic;
using model.data.inbox;

namespace model
{
    public class InboxProxy : BaseProxy<MessageData>
    {
        public InboxProxy()
        {
        }



        public override string name
        {
            get { return "messages"; }
        }

        public List<MessageData> getNewMessages(int timeFrom = -1)
        {
            // -1 is the "not given" value; PlayerPrefs.GetInt returns 0 when "lastReadTime" was
            // never saved, so every message with a positive date counts as new.
            if (timeFrom == -1)
                timeFrom = UnityEngine.PlayerPrefs.GetInt("lastReadTime");

            List<MessageData> newList = new List<MessageData>();
            foreach (KeyValuePair<int, MessageData> item in dataDic)
            {
                // The comparison is strict: with timeFrom 100, a message dated 100 is left out and
                // one dated 101 is included.
                if (item.Value.date > timeFrom)
                    newList.Add(item.Value);
            }
            return newList;
        }
    }
}
