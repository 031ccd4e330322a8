// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid, every purchase fails, unless a test calls TestStore.SetPays(true).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum PurchaseFailureReason
	{
		ProductUnavailable,
		UserCancelled,
		PaymentDeclined,
		Unknown,
	}

	public enum InitializationFailureReason { }

	public enum ProductType { Consumable }

	public enum PurchaseProcessingResult { Complete }

	public interface IPurchasingModule { }

	public interface IExtensionProvider { }

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product, string payload);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			Products.Add(new ProductDefinition(id));
			return this;
		}
	}

	public class ProductDefinition
	{
		public readonly string id;

		public ProductDefinition(string id)
		{
			this.id = id;
		}
	}

	public class ProductMetadata
	{
		// The stand-in store has no price list.
		public string localizedPriceString = "";
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; } = new ProductMetadata();

		internal Product(ProductDefinition definition) { this.definition = definition; }
	}

	public class ProductCollection
	{
		readonly Dictionary<string, Product> _byId = new Dictionary<string, Product>();

		internal ProductCollection(IEnumerable<ProductDefinition> definitions)
		{
			foreach (var d in definitions) _byId[d.id] = new Product(d);
		}

		public Product[] all => new List<Product>(_byId.Values).ToArray();

		public Product WithID(string id) { return id != null && _byId.TryGetValue(id, out var p) ? p : null; }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// Initialization completes at once inside this call and passes null extensions; Unity
			// IAP reports initialization later, once the store answers, and passes a real
			// extension provider.
			listener.OnInitialized(new StoreController(listener, new ProductCollection(builder.Products)), null);
		}

		class StoreController : IStoreController
		{
			readonly IStoreListener _listener;

			public ProductCollection products { get; }

			public StoreController(IStoreListener listener, ProductCollection products)
			{
				_listener = listener;
				this.products = products;
			}

			public void InitiatePurchase(Product product, string payload)
			{
				if (product == null || products.WithID(product.definition.id) != product)
				{
					_listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
					return;
				}
				if (!TestStore.Pays)
				{
					_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				_listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
		}
	}

	// Not Unity's API: only a test's own call makes the stand-in store pay.
	public static class TestStore
	{
		public static bool Pays { get; private set; }

		public static void SetPays(bool pays) { Pays = pays; }
	}
}
