/*
 * Holds the store item catalogue and runs in-app purchases through Unity IAP, acting as the
 * IStoreListener that the purchasing system calls back. initInAppPurchase registers each
 * Token-type item as a consumable product and starts initialization. OnInitialized keeps the
 * controller and reports true through onPurchaseControllerInitialized, while OnInitializeFailed
 * reports false. buyProduct needs that controller, so it only works after OnInitialized. A
 * completed purchase is held as pending in ProcessPurchase while its receipt goes to the server,
 * and the server's "validate_transaction" message then confirms it and shows the result popup.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using model.data;
using SimpleJSON;

namespace model
{
	public class StoreProxy : BaseProxy<StoreItem>, IStoreListener
	{
		public delegate void PurchaseControllerInitializedDelegate(bool success);

		/// <summary>
		/// Called once per initialization attempt, with true on success or false on failure; if no
		/// handler is set, the result is only logged.
		/// </summary>
		public PurchaseControllerInitializedDelegate onPurchaseControllerInitialized;

		/// <summary>
		/// Null until OnInitialized runs, so buyProduct and onTransactionValidateResult depend on
		/// initialization having succeeded.
		/// </summary>
		private IStoreController _purchaseController;
		private IExtensionProvider _extensions;

		public StoreProxy() {
			// Server validation replies arrive through this message listener, not through
			// ProcessPurchase's return value.
			Messenger.AddListener<JSONClass>("validate_transaction", onTransactionValidateResult);
		}
			
		public IStoreController purchaseController {
			get { return _purchaseController; }
		}

		public override string name {
			get { return "store"; }
		}
		public void initInAppPurchase() {
			DebugUtil.LogJS("Store initInAppPurchase", DebugTags.CHECK_POINT);

			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			// Only Token items become IAP products; items of other types are never added to the
			// builder.
			List<StoreItem> storeItems = getStoreItemsByType(StoreItemType.Token);

			for(int i=0; i<storeItems.Count; i++)
			{
				DebugUtil.LogJS("store token product - cross_store_id: "+storeItems[i].cross_store_id + " adjust token: "+storeItems[i].adjust_token, DebugTags.CHECK_POINT);
				builder.AddProduct(storeItems[i].cross_store_id, ProductType.Consumable);
			}

			// Initialization finishes asynchronously by calling OnInitialized or
			// OnInitializeFailed on this object.
			UnityPurchasing.Initialize(this, builder);
		}

		public List<StoreItem> getStoreItemsByType(StoreItemType type) {
			// Compares the stored int type with the enum cast and returns a new list, so callers
			// may change the list without touching dataDic.
			return dataDic.Values.ToList().FindAll(item => item.type == (int)type);
		}

		public StoreItem getStoreItemsByCrossId(string crossId) {
			// Only Token items are searched, and Find returns null when no item has that
			// cross_store_id.
			List<StoreItem> storeItems = getStoreItemsByType(StoreItemType.Token);
			return storeItems.Find(item => item.cross_store_id == crossId);
		}

		public StoreItem getCampaingByType (StoreItemType type) { 
			// Returns the first item of the type, in dictionary order, whose discount_end_time is
			// still later than the server time, or null if there is none. For example, a server
			// time of 1000 matches an end time of 1200, but never the default of -1.
			return dataDic.Values.ToList().Find (item => item.type == (int)type && GameManager.instance.settingsProxy.serverTime < item.discount_end_time);
		}

		public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
			DebugUtil.LogJS("Store OnInitialized", DebugTags.CHECK_POINT);

			_purchaseController = controller;
			_extensions = extensions;

			foreach (Product product in controller.products.all) {
				DebugUtil.LogJS("store product: title: " + product.metadata.localizedTitle + ", price: " + product.metadata.localizedPrice + " ", DebugTags.CHECK_POINT);
			}

			if(onPurchaseControllerInitialized != null)
			{
				onPurchaseControllerInitialized(true);
			}
		}

		public void OnInitializeFailed (InitializationFailureReason error) {
			DebugUtil.LogJS("Store OnInitializeFailed", DebugTags.WARNING);

			// Only PurchasingUnavailable shows a popup; the other reasons are only logged, and
			// every failure still reports false below.
			switch (error) {
			case InitializationFailureReason.PurchasingUnavailable:
				DebugUtil.LogJS("Billing disabled!", DebugTags.WARNING);
				controller.popup.AlertPopupVC alertVC = new controller.popup.AlertPopupVC(view.popup.AlertTypes.OK_DESCRIPTION, "INFO", "ALERT_ENABLE_BILLING", false);
				GameManager.instance.popupManager.show(alertVC, false);
				break;
			case InitializationFailureReason.NoProductsAvailable:
				DebugUtil.LogJS("No products available for purchase!", DebugTags.WARNING);
				break;
			case InitializationFailureReason.AppNotKnown:
				DebugUtil.LogJS("Is your App correctly uploaded on the relevant publisher console?", DebugTags.WARNING);
				break;
			}

			if(onPurchaseControllerInitialized != null)
			{
				onPurchaseControllerInitialized(false);
			}
		}

		public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e) {
			DebugUtil.LogJS("Store ProcessPurchase cross_store_id: "+e.purchasedProduct.definition.id, DebugTags.CHECK_POINT);

			// The receipt and product id go to the server, and the answer comes back later as the
			// "validate_transaction" message.
			GameManager.instance.serverConnector.validateTransaction(e.purchasedProduct.receipt, e.purchasedProduct.definition.id);

			// Pending keeps the purchase open in Unity IAP until ConfirmPendingPurchase is called
			// in onTransactionValidateResult.
			return PurchaseProcessingResult.Pending;
		}

		public void OnPurchaseFailed (Product product, PurchaseFailureReason reason) {
			DebugUtil.LogJS("Store OnPurchaseFailed reason: "+reason.ToString(), DebugTags.WARNING);
			// Shows an alert built from translated text that names the product's localized title.
			controller.popup.AlertPopupVC alertVC = new controller.popup.AlertPopupVC(view.popup.AlertTypes.OK_DESCRIPTION, "INFO".Translate(), "ALERT_PURCHASE_FAILED".Translate(product.metadata.localizedTitle), true);
			GameManager.instance.popupManager.show(alertVC, false);
		}

		public void buyProduct(string crossStoreId) {
			DebugUtil.LogJS("Store buyProduct cross_store_id: "+crossStoreId, DebugTags.CHECK_POINT);

			// Shows the preloader before passing the id to the controller; _purchaseController is
			// null before OnInitialized, so this call needs initialization to have succeeded.
			GameManager.instance.viewManager.showPreloader(true);

			_purchaseController.InitiatePurchase(crossStoreId);
		}

		private void onTransactionValidateResult(JSONClass res) {
			// The reply's cross_store_id selects the product, and the purchase is confirmed before
			// is_validated is read, so it is closed whatever the validation result.
			Product product = _purchaseController.products.WithID(res["cross_store_id"]);
			_purchaseController.ConfirmPendingPurchase(product);

			DebugUtil.LogJS("Store onTransactionValidateResult is_validated: "+res["is_validated"]+"  cross_store_id: " + product.definition.id + " trans_id: "+product.transactionID, DebugTags.CHECK_POINT);

			// A true is_validated shows a completion popup with the translated product title;
			// otherwise a popup built from untranslated keys, with the flag set to false, is
			// shown.
			if(res["is_validated"].AsBool == true)
			{
				controller.popup.AlertPopupVC alertVC = new controller.popup.AlertPopupVC(view.popup.AlertTypes.OK_DESCRIPTION, "INFO".Translate(), "ALERT_PURCHASE_COMPLETE".Translate(product.metadata.localizedTitle), true);
				GameManager.instance.popupManager.show(alertVC, false);
			}else
			{
				controller.popup.AlertPopupVC alertVC = new controller.popup.AlertPopupVC(view.popup.AlertTypes.OK_DESCRIPTION, "INFO", "ALERT_PURCHASE_NOT_VALIDATED", false);
				GameManager.instance.popupManager.show(alertVC, false);
			}
		}
	}
}
