// Stand-in for the app store behind Unity In-App Purchasing (the device's Google Play / App Store
// billing). Billing is not rebuilt: every purchase fails as PaymentDeclined, unless a test called
// StandInStore.AnswerPaidOnce(), which makes the next purchase that reaches payment paid (one only);
// then ProcessPurchase gets the product with a receipt. Nothing else makes it pay.
// Catalogue: the store knows every product the game configures; the title is the product id with
// "_" read as a space, the description is empty and the price comes from this stand-in's own table
// keyed by the id's suffix after the last "_" ("1" 0.99, "2" 4.99, "3" 9.99 USD; any other 0.99 USD).
// Receipts of owned non-consumables are kept in memory only, for the life of the process: nothing
// stored on the device makes a product owned.
// The store answers on a later frame; initialization waits while the engine reports no network (as
// Unity IAP retries), and a purchase started without network fails as PurchasingUnavailable.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
	public static class StandInStore
	{
		/// <summary>One purchase the game started, and how the store answered it.</summary>
		public sealed class Purchase
		{
			/// <summary>Why it failed; null when paid.</summary>
			public PurchaseFailureReason? FailureReason { get; internal set; }
		}

		static readonly Dictionary<string, decimal> _prices = new Dictionary<string, decimal>
		{
			{ "1", 0.99m },
			{ "2", 4.99m },
			{ "3", 9.99m }
		};
		const decimal DefaultPrice = 0.99m;
		const string Currency = "USD";

		static readonly List<Purchase> _purchases = new List<Purchase>();
		static readonly Dictionary<string, string> _receipts = new Dictionary<string, string>();
		static bool _paidNext;
		static int _nextTransaction = 1;

		#region Test-facing -/
		/// <summary>The next purchase that reaches payment is paid (only that one).</summary>
		public static void AnswerPaidOnce()
		{
			_paidNext = true;
		}

		/// <summary>Every purchase the game started, oldest first.</summary>
		public static IReadOnlyList<Purchase> Purchases
		{
			get { return _purchases; }
		}

		#endregion

		internal static void Initialize(IStoreListener listener, List<ProductDefinition> definitions)
		{
			// The store starts once the network is up.
			Engine.Later(() =>
			{
				if (definitions.Count == 0)
				{
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
					return;
				}
				List<Product> products = new List<Product>();
				foreach (ProductDefinition definition in definitions)
				{
					Product product = new Product(definition, Metadata(definition));
					if (definition.type == ProductType.NonConsumable && _receipts.TryGetValue(definition.storeSpecificId, out string receipt))
					{
						product.receipt = receipt;
					}
					products.Add(product);
				}
				listener.OnInitialized(new Controller(listener, new ProductCollection(products.ToArray())), new Extensions());
			}, () => !Offline);
		}

		static ProductMetadata Metadata(ProductDefinition definition)
		{
			string id = definition.id;
			int cut = id.LastIndexOf('_');
			decimal price;
			if (cut < 0 || !_prices.TryGetValue(id.Substring(cut + 1), out price))
			{
				price = DefaultPrice;
			}
			return new ProductMetadata(id.Replace('_', ' '), string.Empty, Currency, price);
		}

		static bool Offline
		{
			get { return Application.internetReachability == NetworkReachability.NotReachable; }
		}

		sealed class Extensions : IExtensionProvider
		{
		}

		sealed class Controller : IStoreController
		{
			readonly IStoreListener _listener;
			Product _inProgress;

			internal Controller(IStoreListener listener, ProductCollection products)
			{
				_listener = listener;
				this.products = products;
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(Product product)
			{
				if (_inProgress != null)
				{
					Engine.Later(() => Answer(product, PurchaseFailureReason.ExistingPurchasePending));
					return;
				}
				_inProgress = product;
				Engine.Later(() =>
				{
					_inProgress = null;
					if (Offline)
					{
						Answer(product, PurchaseFailureReason.PurchasingUnavailable);
						return;
					}
					if (product.definition.type == ProductType.NonConsumable && _receipts.ContainsKey(product.definition.storeSpecificId))
					{
						Answer(product, PurchaseFailureReason.DuplicateTransaction);
						return;
					}
					if (!_paidNext)
					{
						Answer(product, PurchaseFailureReason.PaymentDeclined);
						return;
					}
					_paidNext = false;
					product.transactionID = "StandInStore." + (_nextTransaction++).ToString(CultureInfo.InvariantCulture);
					product.receipt = product.transactionID;
					_purchases.Add(new Purchase());
					// The game's listener always completes the purchase at once.
					_listener.ProcessPurchase(new PurchaseEventArgs(product));
					if (product.definition.type == ProductType.NonConsumable)
					{
						_receipts[product.definition.storeSpecificId] = product.receipt;
					}
					else
					{
						product.receipt = null;
					}
				});
			}

			void Answer(Product product, PurchaseFailureReason reason)
			{
				_purchases.Add(new Purchase { FailureReason = reason });
				_listener.OnPurchaseFailed(product, reason);
			}
		}
	}

}
