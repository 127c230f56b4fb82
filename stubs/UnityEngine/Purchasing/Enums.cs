// Stand-in for Unity IAP's UnityEngine.Purchasing enums: product types, why initialisation or a purchase failed,
// and what ProcessPurchase answers.
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public enum PurchaseFailureReason
	{
		ProductUnavailable,
		ExistingPurchasePending
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}
}
