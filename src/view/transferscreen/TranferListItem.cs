/*
 * Fills one transfer row from playerData: star rating, position indicator, flag, name, age and
 * value. The auction countdown, price, wage and shirt number are filled only when the row's prefab
 * has those texts assigned. show must run after playerData is set, and it can be called again to
 * rebind the row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace view.transferscreen
{
    public class TranferListItem : MonoBehaviour
    {
        [HideInInspector]
        public model.data.team.Player playerData;

        public Text nameTxt;
        public Text ageTxt;
        public Text valueTxt;
        public Image natImg;
        public Image highlightImg;
        public Sprite gkRole;
        public Sprite dfRole;
        public Sprite mdRole;
        public Sprite stRole;

        public Text timeTxt;
        public Text priceTxt;
        public Text wageTxt;
        public Text noTxt;

        public common.OverallQualityStar overallStar;
        public common.PlayerPositionIndicator posIndicator;

        private TimeSpan _timeSpan;

        public TranferListItem()
        {
        }

        public void show()
        {
            overallStar.show(this.playerData.overall, this.playerData.quality);
            posIndicator.show(this.playerData.positions);

            // A nationality with no cached flag leaves the image's current sprite in place.
            if (CachedImages.flags.ContainsKey(this.playerData.nationality))
            {
                natImg.sprite = CachedImages.flags[this.playerData.nationality];
            }


            nameTxt.text = this.playerData.name;
            ageTxt.text = this.playerData.age.ToString();
            valueTxt.text = this.playerData.value.ToString().ToFormatedDigit();

            if (timeTxt != null)
            {
                int now = GameManager.instance.settingsProxy.serverTime;
                // The timer is given the seconds left as auction_end_time minus the server time.
                timeTxt.GetComponent<TimerControl>().startTimer(now, this.playerData.auction_end_time - now, now);
                // Replaces the handler of an earlier show, so a rebound row keeps one.
                timeTxt.GetComponent<TimerControl>().onTimer = (timer) =>
                   {
                       // Shows only the largest non-zero unit. For example, 90,000 seconds is 1
                       // day 1 hour and shows "1" plus the translated DAYS; 3,000 seconds shows 50
                       // minutes. Zero or negative time shows FINISHED.
                       this._timeSpan = TimeSpan.FromSeconds(timer.remainingTime);
                       if (this._timeSpan.Days > 0)
                       {
                           this.timeTxt.text = this._timeSpan.Days + " " + "DAYS".Translate();
                       }
                       else if (this._timeSpan.Hours > 0)
                       {
                           this.timeTxt.text = this._timeSpan.Hours + " " + "HOURS".Translate();
                       }
                       else if (this._timeSpan.Minutes > 0)
                       {
                           this.timeTxt.text = this._timeSpan.Minutes + " " + "MINUTES".Translate();
                       }
                       else if (this._timeSpan.Seconds > 0)
                       {
                           this.timeTxt.text = this._timeSpan.Seconds + " " + "SECONDS".Translate();
                       }
                       else
                       {
                           this.timeTxt.text = "FINISHED".Translate();
                       }
                   };
            }

            if (priceTxt != null)
            {
                priceTxt.text = this.playerData.price.ToString().ToFormatedDigit();
            }

            if (wageTxt != null)
            {
                wageTxt.text = this.playerData.wage.ToString().ToFormatedDigit();
            }

            if (noTxt != null)
            {
                noTxt.text = this.playerData.number.ToString();
            }
        }

        void OnDestroy()
        {
            // Clears the click listeners on the row's Button, which are added outside this class.
            GetComponent<Button>().onClick.RemoveAllListeners();
        }

    }
}
