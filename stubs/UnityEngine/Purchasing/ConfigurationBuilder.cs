// Stand-in for Unity IAP's ConfigurationBuilder and StandardPurchasingModule: collects the products to register
// with the store before UnityPurchasing.Initialize.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class StandardPurchasingModule : IPurchasingModule
	{
		private static StandardPurchasingModule _instance;

		private StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance()
		{
			if (_instance == null)
				_instance = new StandardPurchasingModule();
			return _instance;
		}
	}

	public class ConfigurationBuilder
	{
		private readonly List<ProductDefinition> _products = new List<ProductDefinition>();

		private ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		// Every product is registered as a consumable (the only type the game uses); an id is kept once.
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			if (!_products.Exists(p => p.id == id))
				_products.Add(new ProductDefinition(id));
			return this;
		}

		public IEnumerable<ProductDefinition> products
		{
			get { return _products; }
		}
	}
}
