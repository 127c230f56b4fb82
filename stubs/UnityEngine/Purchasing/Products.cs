// Stand-in for Unity IAP's product types: ProductDefinition (the id as registered), ProductMetadata (the
// store's localized price and title), Product (one store product, with the receipt of its last purchase),
// ProductCollection (the products of the controller) and PurchaseEventArgs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		internal ProductDefinition(string id)
		{
			this.id = id;
		}

		/// <summary>
		/// The definition keeps only the id here; Unity IAP's ProductDefinition also holds the
		/// product type and the store-specific id.
		/// </summary>
		public string id { get; private set; }
	}

	public class ProductMetadata
	{
		internal ProductMetadata(string priceString, string title, string currencyCode, decimal localizedPrice)
		{
			localizedPriceString = priceString;
			localizedTitle = title;
			isoCurrencyCode = currencyCode;
			this.localizedPrice = localizedPrice;
		}

		public string localizedPriceString { get; private set; }
		public string localizedTitle { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
		{
			this.definition = definition;
			this.metadata = metadata;
			this.availableToPurchase = availableToPurchase;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
	}

	public class ProductCollection
	{
		private readonly Product[] _products;

		internal ProductCollection(IEnumerable<Product> products)
		{
			_products = products.ToArray();
		}

		public Product[] all
		{
			get { return _products; }
		}

		public Product WithID(string id)
		{
			return _products.FirstOrDefault(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}
}
