// Stand-in for Unity IAP's UnityEngine.Purchasing interfaces: the listener the game implements (StoreProxy), the
// controller and extensions handed to it on a successful initialisation, and the store module type.
namespace UnityEngine.Purchasing
{
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IExtensionProvider
	{
	}

	public interface IPurchasingModule
	{
	}
}
