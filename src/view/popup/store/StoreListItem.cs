/*
 * Renders one store offer: amount, price, discount campaign and bundle image. The list page sets
 * storeItemData and index on a clone and then calls show. show resolves a store Product for items
 * with a cross-store id, chooses the full or discounted price by comparing server time with the
 * discount end, and starts the image load. While a discount runs, the TimerControl on this object
 * drives onCampaingTimer, which counts down and calls show again at zero so the row can switch to
 * its normal price.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using model.data;
using System;
using BestHTTP;
using UnityEngine.Purchasing;

namespace view.popup.store
{
	public class StoreListItem : MonoBehaviour 
	{
		/// <summary>
		/// Assigned by the list page before show; index also picks the built-in sprite when the
		/// item has no thumbnail URL.
		/// </summary>
		[HideInInspector] public StoreItem storeItemData;
		[HideInInspector] public int index;


		/// <summary>
		/// Set only when the item has a cross-store id and a purchase controller exists; price
		/// labels use its localized price whenever it is set.
		/// </summary>
		[HideInInspector] public Product storeProduct;


		public Sprite[] tokenBundleSp, moneyBundleSp, moraleBundleSp, conditionBundleSp, healthBundleSp;

		public Image backCampaing, storeBundleTypeImg;
		public Text amountTxt;
		public Button watchBtn, buyBtn;
		public Transform campaingBox;

		public void show()
		{
			watchBtn.gameObject.SetActive (false);

			if (storeItemData.amount > 0) {
				amountTxt.text = storeItemData.amount.ToString().ToFormatedDigit();
			} else {
				// An amount of zero or less shows the fixed label Bundle.
				amountTxt.text = "Bundle";
			}

			// Items with a cross-store id are real-money purchases: the token icon on the buy
			// button is hidden, and the whole button is hidden when no product is available to
			// buy.
			if (storeItemData.cross_store_id != string.Empty) {
				buyBtn.transform.Find ("tokenImg").gameObject.SetActive (false);

				if ( GameManager.instance.storeProxy.purchaseController != null ) {
					storeProduct = GameManager.instance.storeProxy.purchaseController.products.WithID (storeItemData.cross_store_id);
					if ( storeProduct != null && storeProduct.availableToPurchase == true )
					{
						buyBtn.gameObject.GetComponentInChildren<Text>().text = storeProduct.metadata.localizedPriceString;
					}
					else
					{
						buyBtn.gameObject.SetActive( false ) ;
					}
				} else {
					buyBtn.gameObject.SetActive( false ) ;
				}
			} 


			// Once server time passes discount_end_time, the campaign visuals are hidden and the
			// full price is shown.
			if (GameManager.instance.settingsProxy.serverTime > storeItemData.discount_end_time) { 
				campaingBox.gameObject.SetActive (false);
				backCampaing.gameObject.SetActive (false);

				if (storeProduct != null) {
					buyBtn.gameObject.GetComponentInChildren<Text>().text = storeProduct.metadata.localizedPriceString;
				} else {
					buyBtn.gameObject.GetComponentInChildren<Text>(true).text = storeItemData.price.ToString();
				}
			}
			else {
				// Removed first so that a row shown again keeps a single handler on its timer.
				GetComponent<TimerControl>().startTimer (0, (int)storeItemData.discount_end_time, (int)GameManager.instance.settingsProxy.serverTime, -1);
				GetComponent<TimerControl>().onTimer -= onCampaingTimer;
				GetComponent<TimerControl>().onTimer += onCampaingTimer;
				campaingBox.Find ("oldPriceTxt").GetComponent<Text> ().text = "%" + storeItemData.discount_ratio + " OFF";

				if (storeProduct != null) {
					buyBtn.gameObject.GetComponentInChildren<Text>().text = storeProduct.metadata.localizedPriceString;
				} else {
					// The discounted in-game price is round(price * (1 - ratio / 100)): 250 at 20%
					// gives 200, and 99 at 15% gives round(84.15) = 84.
					buyBtn.gameObject.GetComponentInChildren<Text>(true).text = (Mathf.Round(storeItemData.price * (1f - (storeItemData.discount_ratio / 100f)))).ToString();
				}
			}


			StartCoroutine (loadThumImg ());
		}

		void OnDestroy()
		{
			StopAllCoroutines ();
			watchBtn.onClick.RemoveAllListeners ();
			buyBtn.onClick.RemoveAllListeners ();
		}

		void onCampaingTimer(TimerControl timer)
		{
			// At zero, show runs again and redoes the price choice, which hides the campaign once
			// server time has passed discount_end_time.
			if (timer.remainingTime == 0) {
				show ();
				return;
			}

			// Remaining seconds are shown as a TimeSpan; 3725 shows 01:02:05.
			TimeSpan t = TimeSpan.FromSeconds( timer.remainingTime );

			campaingBox.Find ("timeTxt").GetComponent<Text> ().text =  t.ToString();
		}


		IEnumerator loadThumImg()
		{

			// A thumbnail URL, resolved under the shared asset folder, takes precedence over the
			// built-in sprites.
			if ( !string.IsNullOrEmpty ( storeItemData.thumb_url ) ) {
				Uri url = new Uri (GameManager.instance.settingsProxy.data.asset_url + "shared/" + storeItemData.thumb_url);
				DebugUtil.LogJS ("StoreListItem loadThumImg url: " + url, DebugTags.CHECK_POINT);

				HTTPRequest req = new HTTPRequest (url);
				req.Send ();
				yield return StartCoroutine (req);
				if (req.State != HTTPRequestStates.Finished) {
					DebugUtil.LogJS ("StoreListItem loadThumImg could not load: " + url, DebugTags.WARNING);
					req.Dispose ();
					yield break;
				}
				// The sprite takes a fixed 300x300 region from the texture's bottom-left corner.
				storeBundleTypeImg.sprite = Sprite.Create (req.Response.DataAsTexture2D, new Rect (0, 0, 300, 300), Vector2.zero);
				req.Dispose ();
			} else
			{
				// Without a URL, the sprite array for the item's type is indexed by the row's
				// position, so each array needs at least as many sprites as that type has items; a
				// type not listed here leaves the image unchanged.
				switch ((StoreItemType)storeItemData.type)
				{
				case StoreItemType.Money:
					storeBundleTypeImg.sprite = moneyBundleSp [index];
					break;
					
				case StoreItemType.Morale:
					storeBundleTypeImg.sprite = moraleBundleSp [index];
					break;
					
				case StoreItemType.Condition:
					storeBundleTypeImg.sprite = conditionBundleSp [index];
					break;
					
				case StoreItemType.Token:
					storeBundleTypeImg.sprite = tokenBundleSp [index];
					break;
					
				case StoreItemType.Health:
					storeBundleTypeImg.sprite = healthBundleSp [index];
					break;
				}
			}

		}
	}
}
