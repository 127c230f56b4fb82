// Stand-in for Unity IAP's UnityPurchasing: the billing of this player is unavailable, so Initialize answers
// the listener on the next frame with OnInitializeFailed(PurchasingUnavailable) and no purchase ever completes.
// Only a test may change that, through the marked test hook testMakeAvailable; nothing in the game or the
// example calls it. When it is on, Initialize answers OnInitialized with a controller that holds the builder's
// products at the given price; InitiatePurchase then delivers, on the next frame, ProcessPurchase with a fresh
// transaction id and receipt; a purchase answered Pending stays open until ConfirmPendingPurchase.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		private static bool _testAvailable;
		private static decimal _testPrice;
		private static string _testCurrency;

		/// <summary>
		/// TEST HOOK, for tests only: makes later initialisations succeed with products priced
		/// price in isoCurrencyCode (available false goes back to unavailable billing).
		/// </summary>
		public static void testMakeAvailable(bool available, decimal price = 0.99m, string isoCurrencyCode = "USD")
		{
			_testAvailable = available;
			_testPrice = price;
			_testCurrency = isoCurrencyCode;
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (!_testAvailable)
			{
				PurchasingCallbacks.nextFrame(() => listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable));
				return;
			}
			string priceString = _testCurrency + " " + _testPrice.ToString("0.00", CultureInfo.InvariantCulture);
			List<Product> products = builder.products
				.Select(d => new Product(d, new ProductMetadata(priceString, d.id, _testCurrency, _testPrice), true))
				.ToList();
			TestStoreController controller = new TestStoreController(listener, new ProductCollection(products));
			PurchasingCallbacks.nextFrame(() => listener.OnInitialized(controller, controller));
		}

		// The controller a test gets once billing is made available.
		private class TestStoreController : IStoreController, IExtensionProvider
		{
			private readonly IStoreListener _listener;
			private readonly ProductCollection _products;
			private readonly HashSet<string> _pending = new HashSet<string>();
			private int _transactionCount;

			public TestStoreController(IStoreListener listener, ProductCollection products)
			{
				_listener = listener;
				_products = products;
			}

			public ProductCollection products
			{
				get { return _products; }
			}

			public void InitiatePurchase(string productId)
			{
				Product product = _products.WithID(productId);
				if (product == null || !product.availableToPurchase)
				{
					PurchasingCallbacks.nextFrame(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
					return;
				}
				if (_pending.Contains(productId))
				{
					PurchasingCallbacks.nextFrame(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
					return;
				}
				_pending.Add(productId);
				_transactionCount++;
				string transactionId = "test-transaction-" + _transactionCount;
				PurchasingCallbacks.nextFrame(() =>
				{
					product.transactionID = transactionId;
					product.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"" + transactionId + "\",\"Payload\":\"" + productId + "\"}";
					PurchaseProcessingResult result = _listener.ProcessPurchase(new PurchaseEventArgs(product));
					if (result == PurchaseProcessingResult.Complete)
						_pending.Remove(productId);
				});
			}

			public void ConfirmPendingPurchase(Product product)
			{
				if (product != null)
					_pending.Remove(product.definition.id);
			}
		}
	}

	// Runs the store's answers on a later frame, as the platform store answers asynchronously. It lives on a
	// hidden object kept across scene loads.
	internal class PurchasingCallbacks : MonoBehaviour
	{
		private static PurchasingCallbacks _instance;
		private readonly List<Action> _queue = new List<Action>();

		internal static void nextFrame(Action action)
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("UnityPurchasingCallbacks");
				Object.DontDestroyOnLoad(go);
				_instance = go.AddComponent<PurchasingCallbacks>();
			}
			_instance._queue.Add(action);
		}

		void Update()
		{
			Action[] due = _queue.ToArray();
			_queue.Clear();
			for (int i = 0; i < due.Length; i++)
			{
				try
				{
					due[i]();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
