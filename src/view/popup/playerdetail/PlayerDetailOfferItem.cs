/*
 * Displays one entry of the player's offer list; show writes the assigned offer's money and club
 * name into the text fields, so offer must be set before it is called.
 */
using UnityEngine;
using UnityEngine.UI;
using model.data;

namespace view.popup.playerdetail {
    public class PlayerDetailOfferItem : MonoBehaviour {
        public PlayerOffer offer;
        public Button acceptBtn;
        public Button deleteBtn;
        public Text moneyTxt;
        public Text clubName;
        public Image clubImg;
        
        public void show () {
            moneyTxt.text = offer.money.ToString().ToFormatedDigit();
            clubName.text = offer.club_name;
        }

		void OnDestoy() {
			acceptBtn.onClick.RemoveAllListeners ();
            deleteBtn.onClick.RemoveAllListeners();
		}
    }
}
