/*
 * Fills one inbox row from a message and wires its action button to the inbox controller by
 * message id.
 */
using System;
using UnityEngine;
using model.data.inbox;
using model.data;
using view.common;
using view.ground;
using UnityEngine.UI;
using DG.Tweening;
using controller.popup;

namespace view.popup.inbox
{
    public class InboxListItem : MonoBehaviour
    {
        public Text dateTxt;
        public Text timeTxt;
        public Text messageTxt;
        public Text titleTxt;
        public Button actionBtn;
        public Image readImg;

        public void init(MessageData data, int lastReadTime){
            // Element 0 of GetDateStr's result is shown as the date, element 1 as the time.
            string[] time = ExtensionMethods.GetDateStr(DateTime.Now, data.date);
            dateTxt.text = time[0];
            timeTxt.text = time[1];
            messageTxt.text = data.message;
            titleTxt.text = data.title;
            // The unread marker is hidden only when the last read time is strictly later, so a
            // message dated exactly at that time still shows as unread.
            if(lastReadTime > data.date){
                readImg.gameObject.SetActive(false);
            }
            if(data.action_type == ActionType.NONE){
                actionBtn.gameObject.SetActive(false);
            }

            actionBtn.onClick.AddListener(() => {
                InboxPopupVC.invokeAction(data.id);
            });

        }
        void OnDestroy(){
            actionBtn.onClick.RemoveAllListeners();
        }
    }
}
