/*
 * Shows one training role tile in one of three states: the plain title, a completed image, or a
 * loader bar with whole days left. Awake needs children named titleTxt, loaderBar and completedImg
 * plus a TimerControl on the same object. refresh resets to the plain state and stops the timer,
 * then isCompleted wins over order; only an order restarts the timer, whose ticks fill the bar
 * until time runs out and the tile turns completed.
 */
using UnityEngine;
using UnityEngine.UI;
using model.data.training;
using model.data;
using System;

namespace view.trainingscreen {
    public class PositionTrainingItem : MonoBehaviour {
        [HideInInspector]
        public Text titleTxt;
        [HideInInspector]
        public Slider loaderBar;
        [HideInInspector]
        public Image completedImg;
        [HideInInspector]
        public PositionTraining training;
        [HideInInspector]
        public Order order;
        [HideInInspector]
        public bool isCompleted;

        private TimerControl _timer;

        void Awake() {
            _timer = gameObject.GetComponent<TimerControl>();
            order = null;
            isCompleted = false;

            titleTxt = transform.Find("titleTxt").GetComponent<Text>();
            loaderBar = transform.Find("loaderBar").GetComponent<Slider>();
            completedImg = transform.Find("completedImg").GetComponent<Image>();
        }

        private void OnDestroy() {
            this.GetComponent<Button>().onClick.RemoveAllListeners();
        }

        public void refresh() {
            titleTxt.text = name;
            _timer.stopped = true;
            titleTxt.gameObject.SetActive(true);
            completedImg.gameObject.SetActive(false);
            loaderBar.gameObject.SetActive(true);
            loaderBar.value = 0;
            if (isCompleted) {
                titleTxt.gameObject.SetActive(false);
                loaderBar.gameObject.SetActive(false);
                completedImg.gameObject.SetActive(true);
            }
            else if (order != null) {
                showLoaderBar();
            }
        }

        #region timer & loader
        private void onTimer(TimerControl timer) {
            // ts.Days truncates, so 200000 seconds left (2 days and about 7.6 hours) shows 2, and
            // the last day shows 0.
            TimeSpan ts = TimeSpan.FromSeconds(timer.remainingTime);
            loaderBar.value = timer.completedPercent;
            titleTxt.text = ts.Days.ToString() + ExtensionMethods.Translate("\n Days");
            if (timer.remainingTime <= 0) {
                isCompleted = true;
                order = null;
                refresh();
                return;
            }
        }

        private void showLoaderBar() {
            // Removed first so that repeated refreshes with an order keep a single handler.
            _timer.onTimer -= onTimer;
            _timer.onTimer += onTimer;
            // The timer gets the order's start, its length as end minus start, and the current
            // server time from the settings proxy.
            _timer.startTimer(order.start_time, order.end_time - order.start_time, GameManager.instance.settingsProxy.serverTime);
        }
        #endregion
    }
}
