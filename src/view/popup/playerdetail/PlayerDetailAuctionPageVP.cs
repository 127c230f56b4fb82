/*
 * Shows a player's auction: start value, best offer, bid step, round, countdown and the list of
 * offers. init configures the list and installs the countdown formatter, then updatePage runs on
 * each refresh. The first refresh builds the whole list through getListItemCount and getListItem,
 * while later ones insert only offers whose id was not in the previous refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using controller.popup;
using view.common;
using model.data;
using model.data.team;

namespace view.popup.playerdetail
{
    public class PlayerDetailAuctionPageVP : MonoBehaviour, IViewPresenter, IItemListHandler
    {
        [HideInInspector]
        public int bidValue;
        [HideInInspector]
        public int bidAmount;
        public PlayerDetailAuctionItem listItemSample;
        public ItemList auctionList;

        public Text startValueTxt;
        public Text bestOfferTxt;
        public Text timeTxt;
        public Text bidAmountTxt;
        public Text roundTxt;
        public Button bidBtn;
        public Transform noBidPanel;
        
        Player _player;
        TimeSpan _timeSpan;

        List<PlayerOffer> _auctionOffers;
        public void init(){

            listItemSample.gameObject.SetActive(false);
            auctionList.listDelegate = this;
            auctionList.fixedItemSize = new Vector2(0, 150);
                
            // Formats the remaining seconds without zero padding, so 90061 seconds shows as 1, the
            // translated DAYS word and 1:1:1; the day part appears only when at least one day
            // remains.
            timeTxt.GetComponent<TimerControl>().onTimer += (TimerControl timer) => {
                _timeSpan = TimeSpan.FromSeconds(timer.remainingTime);
                timeTxt.text = string.Empty;

                if(_timeSpan.Days > 0){
                    timeTxt.text = _timeSpan.Days + " " + "DAYS".Translate();
                }

                timeTxt.text += " " + _timeSpan.Hours + ":" + _timeSpan.Minutes + ":" + _timeSpan.Seconds;
            };
        }

        void OnDestroy(){
            bidBtn.onClick.RemoveAllListeners();

            Destroy(listItemSample.gameObject);
        }

        public void updatePage(Player player)
        {

            List<PlayerOffer> newOffers = new List<PlayerOffer>(); 

            // New offers are found by id against the previous refresh; on the first call there is
            // no previous list, so none count as new.
            if(_player != null){
                newOffers = player.auction_offers.Where(p => !_auctionOffers.Any(l =>p.id == l.id)).ToList();
            }


            _player = player;
            _auctionOffers = player.auction_offers;


            // Example: value 1000000 with an auction value ratio of 0.5 gives a start value of
            // 500000, and a bid ratio of 0.1 gives a bid amount of 100000, so with no offers the
            // next bid is 600000.
            int startValue = Mathf.RoundToInt(GameManager.instance.settingsProxy.data.player_auction_value_ratio * _player.value);

            int bestValue = startValue;


            if(_player.auction_offers.Count > 0){
                // The first offer in the list is taken as the best one.
                bestValue = _player.auction_offers[0].money;
                noBidPanel.gameObject.SetActive(false);
            }
            else{
                noBidPanel.gameObject.SetActive(true);
            }

            bidAmount = Mathf.RoundToInt(_player.value * GameManager.instance.settingsProxy.data.player_auction_bid_ratio);
            bidValue = bidAmount + bestValue;

            bidAmountTxt.text = bidAmount.ToString().ToFormatedDigit();
            startValueTxt.text = startValue.ToString().ToFormatedDigit();
            bestOfferTxt.text = bestValue.ToString().ToFormatedDigit();
            // The round is counted from zero, so round 0 is shown as round 1.
            roundTxt.text = "ROUND".Translate() + " " + (player.auction_round+1);

            int serverTime = GameManager.instance.settingsProxy.serverTime;
            // The countdown runs from server time to the auction's end time, both in seconds.
            timeTxt.GetComponent<TimerControl>().startTimer(serverTime, _player.auction_end_time - serverTime, serverTime);

            bool allowedToBid = false;

            // In round 0 any club may bid; in later rounds only a club that already has an offer
            // in the list may.
            if(_player.auction_round == 0){
                allowedToBid = true;
            }
            else{
                for(int i = 0 ; i < _player.auction_offers.Count ; i++){
                    if(_player.auction_offers[i].club_id == GameManager.instance.clubProxy.myClub.id){
                        allowedToBid = true;
                    }
                }
            }

            // The button is also hidden when the player belongs to the viewer's own club.
            if(_player.teamObj.club_id == GameManager.instance.clubProxy.myClub.id || !allowedToBid){
                bidBtn.gameObject.SetActive(false);
            }

            if(auctionList.getAllItems().Count == 0)
            {
                auctionList.showItems(0.02f, 1);
            }
            else
            {
                // Inserting ascending offers each at index 0 puts the largest first: offers of 200
                // then 300 end as 300, 200, then the older rows.
                List<PlayerOffer> sortedOffers = newOffers.OrderBy(o => o.money).ToList();
                for(int i = 0 ; i < sortedOffers.Count ; i++){
                    PlayerDetailAuctionItem listItem = Instantiate(listItemSample);
                    listItem.gameObject.SetActive(true);
                    listItem.offer = sortedOffers[i];
                    listItem.show();
                    auctionList.addItem(listItem.gameObject, 0);
                }
                    
                auctionList.alignItems();
                auctionList.verticalNormalizedPosition = 1;
            }

                           
        }


        #region IItemListHandler implementation

        public int getListItemCount (int listId)
        {
            return _player.auction_offers.Count;
        }

        public UnityEngine.GameObject getListItem (int listId, int index)
        {
            PlayerDetailAuctionItem listItem = Instantiate(listItemSample);
            listItem.gameObject.SetActive(true);
            listItem.offer = _player.auction_offers[index];
            listItem.show();

            return listItem.gameObject;
        }

        #endregion


    }

}
