// Stand-in for the app-store billing plug-in. It keeps the products it is given and the prices
// the host sets, and answers every purchase unpaid: only a test's own call to PayForTests makes
// it pay. Restoring is Apple's only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, PaymentDeclined, ProductUnavailable }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public interface IStoreExtension { }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
	}

	public class ProductCollection
	{
		internal readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();
		public Product WithID(string id) { return byId.TryGetValue(id, out Product p) ? p : null; }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<KeyValuePair<string, ProductType>> products = new List<KeyValuePair<string, ProductType>>();
		/// <summary>
		/// The module argument is ignored.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new KeyValuePair<string, ProductType>(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		// The store's price for each product id, as the host sets it.
		public static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
		static bool paying;

		public static void PayForTests(bool pay) { paying = pay; }

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store { listener = listener };
			foreach (KeyValuePair<string, ProductType> p in builder.products)
				store.products.byId[p.Key] = new Product
				{
					definition = new ProductDefinition { id = p.Key, storeSpecificId = p.Key },
					metadata = new ProductMetadata { localizedPriceString = prices.TryGetValue(p.Key, out string price) ? price : "" },
					availableToPurchase = true
				};
			// Unity IAP reports initialization later, once the store answers. This stub calls
			// OnInitialized before Initialize returns, with every added product available.
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			internal IStoreListener listener;
			public ProductCollection products { get; } = new ProductCollection();

			public void InitiatePurchase(Product product)
			{
				// The result of ProcessPurchase is dropped, so a Pending purchase is not kept and
				// handed back later as Unity IAP does.
				if (paying) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
				else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}

			public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
			public void RestoreTransactions(Action<bool> callback) { callback(false); }
		}
	}
}
