/*
 * Shows inbox messages newest first in an ItemList, building one InboxListItem per message on
 * demand. updatePage must come after Awake, which hides the template and registers this class as
 * the list's delegate.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using model.data.inbox;
using DG.Tweening;
using controller.popup;

namespace view.popup.inbox
{
    public class InboxPopupVP : MonoBehaviour, view.common.IItemListHandler
    {
        [HideInInspector]
        public  List<MessageData> messages;

        [HideInInspector]
        public int lastReadTime;

        public view.common.ItemList messageList;
        public InboxListItem itemSample;
        public Button closeBtn;

        void Awake()
        {
            itemSample.gameObject.SetActive(false);
            messageList.listDelegate = this;
            messageList.fixedItemSize = new Vector2(0, 230);
        }

        void OnDestroy(){
            closeBtn.onClick.RemoveAllListeners();
        }

        public void updatePage(List<MessageData> messages){
            // PlayerPrefs.GetInt returns 0 when the key is absent, so on first use every message
            // with a positive date shows as unread; this class only reads the key.
            this.lastReadTime = PlayerPrefs.GetInt("lastReadTime");
            // Sorted into a new list, so the caller's list order is left unchanged.
            this.messages = messages.OrderByDescending(m => m.date).ToList();

            messageList.showItems(0.1f, -1);
        }

        #region IItemListHandler implementation

        public int getListItemCount (int listId)
        {
            return messages.Count;
        }

        public UnityEngine.GameObject getListItem (int listId, int index)
        {
            InboxListItem item = Instantiate(itemSample);
            item.gameObject.SetActive(true);
            item.init(messages[index], lastReadTime);

            return item.gameObject;
        }

        #endregion

    }

}
