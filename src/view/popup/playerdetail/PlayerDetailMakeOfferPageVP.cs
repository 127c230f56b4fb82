/*
 * Shows a player's wage and value, a slider for a transfer offer, and the user's club's existing
 * offer, if any. The slider's 0 to 1 position times the server's maximum offer gives newOffer, and
 * updatePage maps an existing offer back onto the slider.
 */
using UnityEngine;
using UnityEngine.UI;
using model.data.team;

namespace view.popup.playerdetail {
    public class PlayerDetailMakeOfferPageVP : MonoBehaviour, IViewPresenter {
        [HideInInspector]
        public int newOffer;
        [HideInInspector]
        public int currOffer;
        public Text wageTxt;
        public Text valueTxt;
        public Text newOfferTxt;
        public Text currOfferTxt;
        public Slider offerSlider;
        public Button updateOfferBtn;
        public Transform offerPanel;
		private Player _player;

        public void init () {
            offerSlider.onValueChanged.AddListener(delegate(float a) {
                // For example, a maximum of 1000000 at slider 0.3333 rounds to 333300.
                newOffer = Mathf.RoundToInt(offerSlider.value * GameManager.instance.settingsProxy.data.player_max_offer);
                newOfferTxt.text = newOffer.ToString().ToFormatedDigit();
            });
        }

        void OnDestroy() {
			updateOfferBtn.onClick.RemoveAllListeners ();
            offerSlider.onValueChanged.RemoveAllListeners();
        }

		public void updatePage(Player player) {
            _player = player;
            wageTxt.text = player.wage.ToString().ToFormatedDigit();
            valueTxt.text = player.value.ToString().ToFormatedDigit();
            currOfferTxt.text = "PLAYER_DETAIL_NO_OFFER_MADE".Translate();
            currOffer = 0;
            // The first offer from the user's club wins; currOffer stays 0 when there is none.
            for (int i = 0; i < _player.offers.Count; i++) {
                if (_player.offers[i].club_id == GameManager.instance.clubProxy.myClub.id) {
                    currOffer = _player.offers[i].money;
                    break;
                }
            }            
            // With no offer from the user's club the slider is left where it was.
            if (currOffer > 0) {
                currOfferTxt.text = currOffer.ToString().ToFormatedDigit();
                // The float cast avoids integer division, which would give 0 for any offer below
                // the maximum. A changed value raises onValueChanged, which recomputes newOffer
                // from the slider.
                offerSlider.value = (float)currOffer / GameManager.instance.settingsProxy.data.player_max_offer;
            }
        }
    }
}
