/*
 * Shows an inbox message as a slide-in bar that hides itself after five seconds or when closed.
 * show loads the message by id, plays a sound, tweens the bar in and starts the hide timer. hide
 * stops that timer, tweens the bar back and deactivates the object. The select button runs the
 * message's inbox action and then hides the bar.
 */
using model.data.inbox;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace view.notification
{
    public class NotificationVP : MonoBehaviour
    {
        public Text messageTxt;
        public Button closeBtn;
        public Button selectBtn;

        bool _isShown;
        MessageData _data;
        Coroutine _hideRoutine;

        private void Start()
        {
            closeBtn.onClick.AddListener(() =>
            {
                hide();
            });

            selectBtn.onClick.AddListener(() =>
            {
                controller.popup.InboxPopupVC.invokeAction(_data.id);
                hide();
            });

            gameObject.SetActive(false);
        }

        public void show(int messageId)
        {
            DebugUtil.LogJS("NotificationVP show", DebugTags.CHECK_POINT);
            // A show while the bar is up is ignored, so the first message stays until it is
            // hidden.
            if (_isShown)
                return;

            gameObject.SetActive(true);

            SoundManager.PlaySFX("notification");

            _isShown = true;
            _data = GameManager.instance.inboxProxy.getDataById(messageId);

            messageTxt.text = _data.title;
            // Messages without an action offer only the close button.
            if(_data.action_type == ActionType.NONE) // if no action, don't show selection button
                selectBtn.gameObject.SetActive(false);
            else
                selectBtn.gameObject.SetActive(true);

            transform.DOLocalMoveY(-800, 0.4f);
            _hideRoutine = StartCoroutine(hideNotifBarCorou());
        }

        public void hide()
        {
            DebugUtil.LogJS("NotificationVP hide", DebugTags.CHECK_POINT);
            // Stopping the timer keeps a manual close from leaving a pending auto-hide that would
            // fire during a later show.
            if (_hideRoutine != null)
                StopCoroutine(_hideRoutine);

            _isShown = false;
            transform.DOLocalMoveY(-700, 0.4f);
            gameObject.SetActive(false);
        }

        System.Collections.IEnumerator hideNotifBarCorou()
        {
            yield return new WaitForSeconds(5);

            hide();
        }
    }
}
