// Stand-in for Unity IAP (UnityEngine.Purchasing): the billing stand-in. It initialises with the products the game adds; every purchase answers unpaid (OnPurchaseFailed) unless a test's own TestStore.ApproveNextPurchase() call let the next one through to ProcessPurchase.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum AppStore { GooglePlay, AmazonAppStore, AppleAppStore }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PaymentDeclined }
	public enum InitializationFailureReason { }   // initialising never fails here; the game's listener only names the type

	public interface IPurchasingModule { }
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
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return instance; }
		/// <summary>
		/// Always reports Google Play, whereas Unity reports the store the build targets.
		/// </summary>
		public AppStore appStore { get { return AppStore.GooglePlay; } }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			definitions.Add(new ProductDefinition(id));
			return this;
		}
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id) { this.id = id; }
		public string id { get; }
		public string storeSpecificId { get { return id; } }
	}

	public class ProductMetadata
	{
		/// <summary>
		/// Always a zero price in US dollars here, whereas Unity gives the price and currency the
		/// store reports.
		/// </summary>
		public decimal localizedPrice { get { return 0m; } }
		public string isoCurrencyCode { get { return "USD"; } }
	}

	public class Product
	{
		internal Product(ProductDefinition definition) { this.definition = definition; }
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public bool availableToPurchase { get { return true; } }
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		private readonly List<Product> all;
		internal ProductCollection(IEnumerable<Product> products) { all = products.ToList(); }
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
		public Product purchasedProduct { get; }
	}

	// Test-facing: the only way a purchase gets paid. EngineHost.Reset forgets approvals and receipts, so only a test's own call counts.
	public static class TestStore
	{
		internal static int approved;
		internal static readonly Dictionary<string, string> paidReceipts = new Dictionary<string, string>();   // receipt -> product id
		public static void ApproveNextPurchase() { approved++; }
		internal static void Reset() { approved = 0; paidReceipts.Clear(); }
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new StandInStore(listener, builder.definitions.Select(d => new Product(d)));
			// The listener is told at once, inside this call, whereas Unity answers later, after
			// it has reached the store.
			listener.OnInitialized(store, store);
		}

		private sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
		{
			private readonly IStoreListener listener;
			public StandInStore(IStoreListener listener, IEnumerable<Product> products) { this.listener = listener; this.products = new ProductCollection(products); }
			public ProductCollection products { get; }

			public void InitiatePurchase(Product product)
			{
				if (TestStore.approved > 0)
				{
					TestStore.approved--;
					product.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\",\"Payload\":\"\"}";
					TestStore.paidReceipts[product.receipt] = product.definition.id;
					listener.ProcessPurchase(new PurchaseEventArgs(product));
				}
				else
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				}
			}

			public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }
			/// <summary>
			/// Reports success at once and replays no purchases, whereas Unity asks the Apple store
			/// to send earlier transactions through ProcessPurchase again.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback) { callback?.Invoke(true); }
		}
	}

	// Unity IAP's small JSON reader: objects become Dictionary<string, object>, arrays List<object>, numbers long or double.
	public static class MiniJson
	{
		public static object JsonDecode(string json)
		{
			if (string.IsNullOrEmpty(json)) return null;
			try { using (var doc = JsonDocument.Parse(json)) return Convert(doc.RootElement); }
			catch (JsonException) { return null; }
		}

		private static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message) { }
	}

	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	// Receipt validation refuses every receipt (the stand-in holds no store keys) but the one of a purchase
	// a test approved (TestStore.ApproveNextPurchase), once.
	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			if (unityIAPReceipt == null || !TestStore.paidReceipts.Remove(unityIAPReceipt, out string productId))
				throw new IAPSecurityException("No store keys: the receipt cannot be validated.");
			return new IPurchaseReceipt[] { new Receipt { productID = productId, purchaseDate = DateTime.Now, transactionID = unityIAPReceipt } };
		}

		private sealed class Receipt : IPurchaseReceipt
		{
			public string productID { get; set; }
			public DateTime purchaseDate { get; set; }
			public string transactionID { get; set; }
		}
	}

	// The key classes that the store generates; here they hold no data.
	public static class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }
	public static class AppleTangle { public static byte[] Data() { return new byte[0]; } }
}
