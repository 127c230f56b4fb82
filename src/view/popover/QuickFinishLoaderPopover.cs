/*
 * Countdown popover driven by a TimerControl on the same object. start subscribes onTimer and
 * starts the timer against server time, and each tick updates the bar and the time text. The
 * popover closes when no time remains or when either button is pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

namespace view.popover
{
    public class QuickFinishLoaderPopover : BasePopover
    {
        public Text timeTxt, tokenTxt;
        public Button quickBtn, cancelBtn;
        public Slider loaderBar;

        TimerControl _timer;

        public QuickFinishLoaderPopover()
        {
        }

        void Awake()
        {
            this.quickBtn.onClick.AddListener(() =>
            {
                close();
            });

            this.cancelBtn.onClick.AddListener(() =>
            {
                close();
            });

            _timer = this.gameObject.GetComponent<TimerControl>();
        }

        public void start(int startTime, int needsTimeToComplete)
        {
            // Uses +=, so each call to start adds one more handler.
            _timer.onTimer += this.onTimer;

            _timer.startTimer(startTime, needsTimeToComplete, GameManager.instance.settingsProxy.serverTime, -1);
        }

        void OnDestroy()
        {
            this.quickBtn.onClick.RemoveAllListeners();
            this.cancelBtn.onClick.RemoveAllListeners();
        }

        void onTimer(TimerControl timer)
        {
            // TimeSpan prints as hh:mm:ss; for example, 3725 seconds shows 01:02:05.
            TimeSpan ts = TimeSpan.FromSeconds(timer.remainingTime);
            loaderBar.value = timer.completedPercent;
            timeTxt.text = ts.ToString();

            if (timer.remainingTime <= 0)
            {
                close();
            }
        }
    }
}
