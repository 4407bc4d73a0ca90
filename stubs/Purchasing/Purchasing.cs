// Stand-in for Unity In-App Purchasing (UnityEngine.Purchasing): the store API the game's
// Service_Unity drives (UnityPurchasing.Initialize with a ConfigurationBuilder, the IStoreListener
// callbacks, IStoreController with its products) and the Product data the game reads (definition
// id, metadata). The store behind it is StandInStore (StandInStore.cs in this folder): it answers on
// later frames and every purchase fails as not paid unless a test calls StandInStore.AnswerPaidOnce.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable
	}

	public enum InitializationFailureReason
	{
		NoProductsAvailable
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		PaymentDeclined,
		DuplicateTransaction
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		/// <summary>The id the game gave the product (the same on every store).</summary>
		public string id { get; private set; }

		/// <summary>The id the store knows the product by.</summary>
		public string storeSpecificId { get; private set; }

		public ProductType type { get; private set; }
	}

	public class ProductMetadata
	{
		public ProductMetadata(string title, string description, string currencyCode, decimal localizedPrice)
		{
			localizedTitle = title;
			localizedDescription = description;
			isoCurrencyCode = currencyCode;
			this.localizedPrice = localizedPrice;
		}

		public string localizedTitle { get; private set; }
		public string localizedDescription { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
		}

		public ProductDefinition definition { get; private set; }

		public ProductMetadata metadata { get; private set; }

		/// <summary>The store's receipt: for a non-consumable the account owns, or a purchase not yet finished.</summary>
		public string receipt { get; internal set; }

		public string transactionID { get; internal set; }

		public bool hasReceipt
		{
			get { return !string.IsNullOrEmpty(receipt); }
		}
	}

	public class ProductCollection
	{
		readonly Product[] _products;

		internal ProductCollection(Product[] products)
		{
			_products = products;
		}

		public Product[] all
		{
			get { return (Product[])_products.Clone(); }
		}

		public Product WithID(string id)
		{
			foreach (Product product in _products)
			{
				if (product.definition.id == id) return product;
			}
			return null;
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

	public interface IExtensionProvider
	{
	}

	public interface IStoreController
	{
		ProductCollection products { get; }

		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);

		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

		void OnPurchaseFailed(Product i, PurchaseFailureReason p);

		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public static class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	/// <summary>A product's ids on the stores: Add(storeSpecificId, store names...).</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly List<KeyValuePair<string, string>> _ids = new List<KeyValuePair<string, string>>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
			{
				_ids.Add(new KeyValuePair<string, string>(store, id));
			}
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return _ids.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(IPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		/// <summary>The stand-in store is the device's store, whichever it is: it takes the first
		/// store-specific id given, or the product's id when none is.</summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeSpecificId = id;
			foreach (KeyValuePair<string, string> pair in storeIDs)
			{
				storeSpecificId = pair.Value;
				break;
			}
			products.Add(new ProductDefinition(id, storeSpecificId, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StandInStore.Initialize(listener, builder.products);
		}
	}
}
