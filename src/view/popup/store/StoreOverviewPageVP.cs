/*
 * Front page of the store: buttons jump to the list page of each resource, and a special-offer box
 * advertises the current token campaign. The buttons use the same page numbers as the popup's
 * tabs: 1 token, 2 money, 3 health, 4 morale, 5 condition. When a token campaign exists, its box
 * counts down through a TimerControl and hides itself at zero.
 */
using UnityEngine;
using UnityEngine.UI;
using model;
using model.data;
using System;

namespace view.popup.store
{
	public class StoreOverviewPageVP : MonoBehaviour 
	{
		public Button tokenBtn, moneyBtn, healthBtn, conditionBtn, moraleBtn;
		public Transform specialOfferBox;

		public void init()
		{
			// The popup is looked up on every click rather than stored, so a StorePopupVP must
			// exist in the scene when a button is pressed.
			tokenBtn.onClick.AddListener (() => GameObject.FindObjectOfType<StorePopupVP>().pageView.changeCurrentPage (1, false));
			moneyBtn.onClick.AddListener (() => GameObject.FindObjectOfType<StorePopupVP>().pageView.changeCurrentPage (2, false));
			healthBtn.onClick.AddListener (() => GameObject.FindObjectOfType<StorePopupVP>().pageView.changeCurrentPage (3, false));
			moraleBtn.onClick.AddListener (() => GameObject.FindObjectOfType<StorePopupVP>().pageView.changeCurrentPage (4, false));
			conditionBtn.onClick.AddListener (() => GameObject.FindObjectOfType<StorePopupVP>().pageView.changeCurrentPage (5, false));

			// The special offer leads to the token list, page 1.
			specialOfferBox.GetComponent<Button> ().onClick.AddListener (() => GameObject.FindObjectOfType<StorePopupVP>().pageView.changeCurrentPage (1, false));       

			// Only a token campaign is advertised; with none, the box stays hidden.
			StoreItem campaing = GameManager.instance.storeProxy.getCampaingByType (StoreItemType.Token);
			if (campaing != null) {
				specialOfferBox.gameObject.SetActive (true);

				specialOfferBox.Find ("amountTxt").GetComponent<Text> ().text = campaing.amount.ToString ();
				specialOfferBox.Find ("discountTxt").GetComponent<Text> ().text = "%" + campaing.discount_ratio + " OFF";

				TimerControl tc = specialOfferBox.Find ("timeTxt").GetComponent<TimerControl> ();
				// The timer runs from the current server time to the campaign's end, both cast to
				// int.
				tc.startTimer (0, (int)campaing.discount_end_time, (int)GameManager.instance.settingsProxy.serverTime, -1);
				tc.onTimer += onCampaingTimer;
			}
			else {
				specialOfferBox.gameObject.SetActive (false);
			}
		}

		void OnDestroy()
		{
			specialOfferBox.GetComponent<Button> ().onClick.RemoveAllListeners ();       

			tokenBtn.onClick.RemoveAllListeners ();
			moneyBtn.onClick.RemoveAllListeners ();
			moraleBtn.onClick.RemoveAllListeners ();
			healthBtn.onClick.RemoveAllListeners ();
			conditionBtn.onClick.RemoveAllListeners ();
		}

		void onCampaingTimer(TimerControl timer)
		{
			if (timer.remainingTime == 0) {
				specialOfferBox.gameObject.SetActive (false);
				return;
			}

			// Remaining seconds are shown as hours:minutes:seconds through TimeSpan.
			TimeSpan t = TimeSpan.FromSeconds( timer.remainingTime );

			specialOfferBox.Find ("timeTxt").GetComponent<Text> ().text =  t.ToString();
		}

		public void updatePage()
		{
		}
	}
}
