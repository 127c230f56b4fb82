/*
 * Shows one auction offer as its amount in formatted digits with the bidding club's name and kit
 * logo; offer must be set before show is called.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using controller.popup;
using view.common;
using model.data;

namespace view.popup.playerdetail
{
    public class PlayerDetailAuctionItem : MonoBehaviour
    {
        public PlayerOffer offer;
        public Text moneyTxt;
        public Text clubName;
        public ClubLogo clubLogo;

        public void show(){
            Club club = GameManager.instance.clubProxy.getDataById(offer.club_id);
            moneyTxt.text = offer.money.ToString().ToFormatedDigit();
            clubName.text = club.name;

            clubLogo.show(club.kit);

        }

        void OnDestoy(){

        }
    }



}
