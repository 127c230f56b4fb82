/*
 * Runs the in-app store popup: it shows the list pages, routes each buy tap either to the platform
 * store or to a server purchase paid in tokens, and reports completed purchases to analytics.
 * viewReady wires the close button and server messages, then waits for the store proxy's purchase
 * controller, starting it if it is absent. The list pages get their buy handler only once the
 * controller reports. A server purchase keeps the chosen item and price until the buy_store_item
 * reply logs them, and a validate_transaction reply logs revenue for platform purchases.
 */
using model;
using model.data;
using view.common;
using UnityEngine;
using UnityEngine.UI;
using view.popup.store;
using SimpleJSON;
using DG.Tweening;
using UnityEngine.Purchasing;
using GameAnalyticsSDK;

namespace controller.popup
{
	public class StorePopupVC : BasePopupVC<view.popup.store.StorePopupVP>, IPopupViewController
	{
		/// <summary>
		/// Index of the page opened first, passed to the page view at the end of viewReady.
		/// </summary>
		public int welcomePage;


		/// <summary>
		/// Item and price of the last server purchase, kept for the analytics events in
		/// onStoreItemPurchase.
		/// </summary>
		private StoreItem _storeItemTmp;
		private int _storeItemPriceTmp;
		public StorePopupVC()
		{

		}

		public void init(){
			createView ("StorePopup", true);	// xml name
		}

		internal override void viewReady ()
		{
			base.viewReady ();
			view.init ();
			view.updatePage ();

			view.closeBtn.onClick.AddListener (() => {
				GameManager.instance.popupManager.removePopupById (getId ());
			});

			Messenger.AddListener<JSONClass> ("buy_store_item", onStoreItemPurchase);
			Messenger.AddListener<JSONClass> ("validate_transaction", onTransactionValidateResult);

			GameManager.instance.storeProxy.onPurchaseControllerInitialized += onPurchaseControllerResponse;
			// With no controller, initialization starts and its callback reaches
			// onPurchaseControllerResponse; otherwise the handler runs at once with success true.
			if (GameManager.instance.storeProxy.purchaseController == null) {	//no purchaseController init? do it
				GameManager.instance.storeProxy.initInAppPurchase ();
			} else {
				onPurchaseControllerResponse (true);
			}
			view.pageView.changeCurrentPage (welcomePage, true);

		}

		public void destroy ()
		{
			Messenger.RemoveListener<JSONClass> ("buy_store_item", onStoreItemPurchase);
			Messenger.RemoveListener<JSONClass> ("validate_transaction", onTransactionValidateResult);

			GameManager.instance.storeProxy.onPurchaseControllerInitialized -= onPurchaseControllerResponse;
		}

		public PopupTypes getType(){
			return PopupTypes.STORE;
		}
		private void onPurchaseControllerResponse(bool success)
		{
			DebugUtil.LogJS ("StorePopupVC onPurchaseControllerResponse success: " + success, DebugTags.CHECK_POINT);
			// Runs whether or not initialization succeeded, so in-game items can still be bought
			// without a platform store.
			view.updatePage ();
			view.listPageToken.onBuyStoreItem += onBuyStoreItemHandler;
			view.listPageMoney.onBuyStoreItem += onBuyStoreItemHandler;
			view.listPageHealth.onBuyStoreItem += onBuyStoreItemHandler;
			view.listPageMorale.onBuyStoreItem += onBuyStoreItemHandler;
			view.listPageCondition.onBuyStoreItem += onBuyStoreItemHandler;
		}

		private void closedHandler(){
			GameManager.instance.popupManager.removePopupById (id);
		}


		public GameObject getView(){
			return view.gameObject;
		}

		private void onBuyStoreItemHandler (StoreListItem item)
		{
			// Rows with a platform product are bought through the store proxy by cross_store_id;
			// the others are bought from the server.
			if (item.storeProduct != null) { //cross
				GameManager.instance.storeProxy.buyProduct(item.storeItemData.cross_store_id);
			} else { //inner
				// The price checked is the one the row shows: discounted while the campaign runs.
				int price = GameManager.instance.settingsProxy.serverTime > item.storeItemData.discount_end_time ? item.storeItemData.price : (int)Mathf.Round (item.storeItemData.price * (1f - (item.storeItemData.discount_ratio / 100f)));
				// For example, price 200 with discount_ratio 25 costs round(200 × 0.75) = 150
				// before discount_end_time, and 200 after it.
				bool condn = ClubProxy.requirementControl (Requirement.create (price, 0, 0, 0, 0, 20, 0));
				if (condn) {
					// Kept only when the check passes, so a refused tap leaves the previous
					// values.
					_storeItemTmp = item.storeItemData;
					_storeItemPriceTmp = price;
					GameManager.instance.serverConnector.buyStoreItem (item.storeItemData.id);
				}
			}

		}

		private void onStoreItemPurchase (JSONClass res)
		{
			//success
			if (res ["success"].AsBool) {
				// Two taps before the first reply share the kept item, which that reply clears; the
				// second reply is then not reported.
				if (_storeItemTmp != null) {
					//@GameAnalytics -> STORE item is paid for with TOKEN, and resulting resource produced is COINS or ENERGY PACK
					string resourceName = StoreItem.getStoreItemTypeName((StoreItemType)_storeItemTmp.type);
					// Logs the tokens spent as a sink and the item amount gained as a source, both
					// named from the item's type.
					GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Token", _storeItemPriceTmp, resourceName + "Pack", resourceName + _storeItemTmp.amount);
					GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, resourceName, _storeItemTmp.amount, "Purchase", resourceName + "Pack");
				}


				AlertPopupVC popup = new AlertPopupVC(global::view.popup.AlertTypes.OK_DESCRIPTION,"STORE","ALERT_PURCHASE_COMPLETE");
				GameManager.instance.popupManager.show(popup);
			} else {
				AlertPopupVC popup = new AlertPopupVC(global::view.popup.AlertTypes.OK_DESCRIPTION,"STORE","ALERT_PURCHASE_FAILED");
				GameManager.instance.popupManager.show(popup);
			}
			// Cleared on success and on failure alike, and the page is redrawn either way.
			_storeItemTmp = null;
			view.updatePage ();
		}

		private void onTransactionValidateResult(JSONClass res)
		{
			DebugUtil.LogJS ("StorePopupVC onTransactionValidateResult : " + res.ToString (), DebugTags.CHECK_POINT);

			if (res ["is_validated"].AsBool) {
				// Both the store item and the product are looked up by the cross_store_id the
				// reply carries.
				var storeItem = GameManager.instance.storeProxy.getStoreItemsByCrossId ((string)res ["cross_store_id"]);
				// localizedPrice is a decimal, so 4.99 times 100 converts exactly to 499 for the
				// business event below.
				Product product = GameManager.instance.storeProxy.purchaseController.products.WithID (storeItem.cross_store_id);
				// The currency code and the price in cents, as the business event takes them.
				GameAnalytics.NewBusinessEvent (product.metadata.isoCurrencyCode, decimal.ToInt32 (product.metadata.localizedPrice * 100), "Token", product.definition.id, "Store");

				string adjust_token = storeItem.adjust_token;
				if (!string.IsNullOrEmpty (adjust_token)) {
					//adjust token event for web application install
					DebugUtil.LogJS ("Adjust token is " + adjust_token, DebugTags.CHECK_POINT);
					// The store's price as a number (4.99 for "$4.99" or "4,99 EUR"), not read back from
					// the localized text, whose separators follow the device's language.
					double localPrice = (double)product.metadata.localizedPrice;
					DebugUtil.LogJS ("StorePopupVC onTransactionValidateResult localPrice: " + localPrice, DebugTags.CHECK_POINT);
					com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent (adjust_token);
					// Revenue is the store's price in the product's currency code.
					adjustEvent.setRevenue (localPrice, product.metadata.isoCurrencyCode);
					com.adjust.sdk.Adjust.trackEvent (adjustEvent);
				} else {
					DebugUtil.LogJS ("StorePopupVC  Adjust token is null", DebugTags.WARNING);
				}
			}

			// Runs for validated and rejected transactions alike.
			view.updatePage ();
		}

	
		#region IPopupViewController implementation

		int IPopupViewController.getId ()
		{
			return getId();
		}

		void IPopupViewController.setId (int id)
		{
			setId(id);
		}

		string IPopupViewController.getCustomId ()
		{
			return getCustomId();
		}

		void IPopupViewController.setCustomId (string customId)
		{
			setCustomId(customId);
		}

		#endregion
	}
}
