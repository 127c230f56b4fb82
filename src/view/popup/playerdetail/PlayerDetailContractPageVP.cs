/*
 * Drives the contract tab of the player detail popup, with panels for contract renewal, auction
 * and release. init wires each panel's sign button to swap itself for an accept and cancel pair,
 * and each cancel button to swap back; OnDestroy removes those listeners. updatePage resets the
 * three pairs and fills the renewal and auction amounts from wage and value scaled by server
 * settings. It then chooses which panels are usable from the player's team id and auction end
 * time.
 */
using UnityEngine;
using UnityEngine.UI;
using view.common;
using model.data.team;

namespace view.popup.playerdetail {
    public class PlayerDetailContractPageVP : MonoBehaviour, IViewPresenter {
        public Transform contractPanel;
        public Transform agentPanel;
        public Transform auctionPanel;
        public Text contractMoneyTxt;
        public Text auctionMoneyTxt;
        public Text contractDescTxt;
        public Text auctionDescTxt;
        public Text agentDescTxt;
        public Text remainingTxt;
        public Text totalYearTxt;
        public Button contractAcceptBtn;
        public Button contractCancelBtn;
        public Button contractSignBtn;
        public Button auctionAcceptBtn;
        public Button auctionSignBtn;
        public Button auctionCancelBtn;
        public Button agentAcceptBtn;
        public Button agentCancelBtn;
        public Button agentSignBtn;
        public Image auctionAcceptedImg;
		private Player _player;

        public void init () {
            contractSignBtn.onClick.AddListener(delegate () {
                showContractButtons(true);
            });
            contractCancelBtn.onClick.AddListener(delegate () {
                showContractButtons(false);
            });
            auctionSignBtn.onClick.AddListener(delegate () {
                showAuctionButtons(true);
            });
            auctionCancelBtn.onClick.AddListener(delegate () {
                showAuctionButtons(false);
            });
            agentSignBtn.onClick.AddListener(delegate () {
                showAgentButtons(true);
            });
            agentCancelBtn.onClick.AddListener(delegate () {
                showAgentButtons(false);
            });
            // Captions come from localization keys through SimpleBtn; the renew key is given the
            // single argument "2".
            contractSignBtn.GetComponent<SimpleBtn>().updateButtonText("PLAYER_DETAIL_CONTRACT_RENEW", new string[] { "2" });
            auctionSignBtn.GetComponent<SimpleBtn>().updateButtonText("SELL");
            agentSignBtn.GetComponent<SimpleBtn>().updateButtonText("RELEASE");
        }

		void OnDestroy() {
			contractSignBtn.onClick.RemoveAllListeners();
			contractCancelBtn.onClick.RemoveAllListeners();
			auctionSignBtn.onClick.RemoveAllListeners();
			auctionCancelBtn.onClick.RemoveAllListeners();
			agentSignBtn.onClick.RemoveAllListeners();
			agentCancelBtn.onClick.RemoveAllListeners();
		}

        /// <summary>
        /// Each pair is returned to its sign state first, so a confirmation left open for a
        /// previous player does not stay showing.
        /// </summary>
        public void updatePage(Player player) {
			_player = player;
            showContractButtons(false);
            showAuctionButtons(false);
            showAgentButtons(false);            
            // The renewal amount is the wage times the server's renew ratio.
            contractMoneyTxt.text = (_player.wage * GameManager.instance.settingsProxy.data.player_contract_renew_ratio).ToString().ToFormatedDigit();
            // Value times the auction ratio, floored: a value of 1001 with ratio 0.75 gives 750.75
            // and shows 750.
            auctionMoneyTxt.text = Mathf.FloorToInt(_player.value * GameManager.instance.settingsProxy.data.player_auction_value_ratio).ToString().ToFormatedDigit();
            // The button is shown again here, then hidden when more than one year remains: 3 years
            // shows the years text without the renew button, while 1 year keeps it.
            contractSignBtn.gameObject.SetActive(true);
            if (_player.contract_remaining > 0) {
                contractDescTxt.text = "PLAYER_DETAIL_CONTRACT_YEARS".Translate(new string[] { _player.contract_remaining.ToString() });
                if (_player.contract_remaining > 1) {
                    contractSignBtn.gameObject.SetActive(false);
                }
            } else {
                // With no whole year left, the text shows the days of contractRemainTime and the
                // renew button stays.
                contractDescTxt.text = "PLAYER_DETAIL_CONTRACT_DAYS".Translate(new string[] { player.contractRemainTime.Days.ToString() });
            }

            // Positive while the auction end lies after the server time: an end of 5000 with
            // server time 4800 gives 200 and picks the running-auction branch. Zero or less falls
            // through to the last branch unless the team id is -1.
            int remainingTime = _player.auction_end_time - GameManager.instance.settingsProxy.serverTime;
            // Team id -1 leaves only the contract panel usable; the others are dimmed to half
            // alpha and made non-interactable through their CanvasGroup.
            if (_player.team_id == -1) {
                auctionPanel.GetComponent<CanvasGroup>().interactable = false;
                auctionPanel.GetComponent<CanvasGroup>().alpha = .5f;
                agentPanel.GetComponent<CanvasGroup>().interactable = false;
                agentPanel.GetComponent<CanvasGroup>().alpha = .5f;
                contractPanel.GetComponent<CanvasGroup>().interactable = true;
                contractPanel.GetComponent<CanvasGroup>().alpha = 1;
            } else if (remainingTime > 0) {
                // During a running auction only the auction panel is usable, and its sell button
                // gives way to the accepted image.
                contractPanel.GetComponent<CanvasGroup>().interactable = false;
                contractPanel.GetComponent<CanvasGroup>().alpha = .5f;
                auctionPanel.GetComponent<CanvasGroup>().interactable = true;
                auctionPanel.GetComponent<CanvasGroup>().alpha = 1;
                agentPanel.GetComponent<CanvasGroup>().interactable = false;
                agentPanel.GetComponent<CanvasGroup>().alpha = .5f;
                auctionSignBtn.gameObject.SetActive(false);
                auctionAcceptedImg.gameObject.SetActive(true);
            } else {
                // Otherwise all three panels are usable, and the sell button and accepted image
                // return to their default.
                contractPanel.GetComponent<CanvasGroup>().interactable = true;
                contractPanel.GetComponent<CanvasGroup>().alpha = 1;
                auctionPanel.GetComponent<CanvasGroup>().interactable = true;
                auctionPanel.GetComponent<CanvasGroup>().alpha = 1;
                agentPanel.GetComponent<CanvasGroup>().interactable = true;
                agentPanel.GetComponent<CanvasGroup>().alpha = 1;
                auctionSignBtn.gameObject.SetActive(true);
                auctionAcceptedImg.gameObject.SetActive(false);
            }
        }

		/// <summary>
		/// True swaps the sign button for its accept and cancel pair, and false swaps back; the
		/// auction and agent versions below follow the same pattern.
		/// </summary>
		private void showContractButtons(bool show) {
            if (show) {
                contractAcceptBtn.gameObject.SetActive(true);
                contractCancelBtn.gameObject.SetActive(true);
                contractSignBtn.gameObject.SetActive(false);
            } else {
                contractAcceptBtn.gameObject.SetActive(false);
                contractCancelBtn.gameObject.SetActive(false);
                contractSignBtn.gameObject.SetActive(true);
            }
		}

		private void showAuctionButtons(bool show) {
			if (show) {
				auctionAcceptBtn.gameObject.SetActive(true);
				auctionCancelBtn.gameObject.SetActive(true);
				auctionSignBtn.gameObject.SetActive(false);
			} else {
				auctionAcceptBtn.gameObject.SetActive(false);
				auctionCancelBtn.gameObject.SetActive(false);
				auctionSignBtn.gameObject.SetActive(true);
			}
		}

		private void showAgentButtons(bool show) {
			if (show) {
				agentAcceptBtn.gameObject.SetActive(true);
				agentCancelBtn.gameObject.SetActive(true);
				agentSignBtn.gameObject.SetActive(false);
			} else {
				agentAcceptBtn.gameObject.SetActive(false);
				agentCancelBtn.gameObject.SetActive(false);
				agentSignBtn.gameObject.SetActive(true);
			}
		}
	}
}
