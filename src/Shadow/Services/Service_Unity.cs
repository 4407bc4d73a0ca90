/*
 * Sets up the Unity IAP store once from the product catalogue, then turns store events into
 * catalogue updates and callbacks. Initialize registers each product and hands this object to
 * UnityPurchasing. OnInitialized keeps the controller that Buy and RestoreOwnedProducts need,
 * fills the catalogue with store details and marks owned non-consumables. ProcessPurchase and
 * OnPurchaseFailed both end in onPurchaseProcessingComplete, and CustomEvent goes straight to
 * Unity Analytics.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace LorvoTix.Shadow
{
    /// <summary>
    /// In-app purchases through Unity IAP and custom events through Unity Analytics. The store knows
    /// each catalogue product by its name (ModelItem_Product.ID) and, on the store itself, by its
    /// commonStoreID. The catalogue holds no currency amounts, so a purchase is handed on only as
    /// onPurchaseProcessingComplete(name, true) and the game credits the pack by its name.
    /// </summary>
    public class Service_Unity : IService_Unity, IStoreListener
    {
        /// <summary>
        /// Set only in OnInitialized and null until then, which is why Buy and RestoreProducts
        /// check isInitialized before touching it.
        /// </summary>
        private IStoreController _storeController;
        /// <summary>
        /// Blocks a second Initialize while the store is starting; OnInitialized and
        /// OnInitializeFailed both clear it, so a failed start can be tried again.
        /// </summary>
        private bool _isInitializationProcess;

        public Service_Unity()
        {
        }

        public override void Initialize(IEnumerable<ModelItem_Product> products)
        {
            // Called on every sign-in to the game server; the store is set up once.
            if (isInitialized || _isInitializationProcess)
            {
                ShadowDebug.LogWarning("Service_Unity::Initialize isInitialized:" + isInitialized.ToString() + " isInitializationProcess:" + _isInitializationProcess.ToString());
                return;
            }

            _isInitializationProcess = true;

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            // Each product is registered under its catalogue ID and mapped to the same
            // commonStoreID on both Google Play and the Apple App Store.
            foreach (ModelItem_Product product in products)
            {
                builder.AddProduct(product.ID, GetProductType(product), new IDs
                {
                    { product.commonStoreID, GooglePlay.Name, AppleAppStore.Name }
                });
            }

            // The result comes back later through OnInitialized or OnInitializeFailed on this
            // object.
            UnityPurchasing.Initialize(this, builder);

            ShadowDebug.Log("Service_Unity::Initialize");
        }

        public override void Buy(ModelItem_Product product)
        {
            if (!isInitialized || product == null)
            {
                ShadowDebug.LogWarning("Service_Unity::Buy isInitialized:" + isInitialized.ToString() + " product:" + (product != null ? product.ID : "null"));
                return;
            }

            // The lookup uses the catalogue ID given to AddProduct, so a product missing from the
            // catalogue when the store started is not found here and is only logged.
            Product storeProduct = _storeController.products.WithID(product.ID);
            if (storeProduct == null)
            {
                ShadowDebug.LogWarning("Service_Unity::Buy unknown product:" + product.ID);
                return;
            }

            ShadowDebug.Log("Service_Unity::Buy " + product.ID);
            // The outcome arrives later through ProcessPurchase or OnPurchaseFailed.
            _storeController.InitiatePurchase(storeProduct);
        }

        public override void RestoreProducts()
        {
            // Before the store is up there is nothing to read; OnInitialized restores then.
            if (!isInitialized)
            {
                ShadowDebug.LogWarning("Service_Unity::RestoreProducts isInitialized:false");
                return;
            }

            RestoreOwnedProducts();
        }

        public override void CustomEvent(string eventName, IDictionary<string, object> eventData)
        {
            UnityEngine.Analytics.AnalyticsResult result = UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventData);

            // A result other than Ok is only logged; the event is not sent again.
            if (result != UnityEngine.Analytics.AnalyticsResult.Ok)
            {
                ShadowDebug.LogWarning("Service_Unity::CustomEvent " + eventName + " result:" + result.ToString());
            }
            else
            {
                ShadowDebug.Log("Service_Unity::CustomEvent " + eventName);
            }
        }

        #region IStoreListener -/
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _storeController = controller;
            _isInitializationProcess = false;
            isInitialized = true;

            // The store's titles, descriptions and prices go to the catalogue items.
            foreach (Product product in controller.products.all)
            {
                ModelHost_Products.instance.InitializeProduct(product);
            }

            RestoreOwnedProducts();

            ShadowDebug.Log("Service_Unity::OnInitialized");

            // Raised only after the catalogue has been filled and owned products restored, so
            // listeners already see store prices and ownership.
            onInitialized(true);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            _isInitializationProcess = false;

            ShadowDebug.LogWarning("Service_Unity::OnInitializeFailed error:" + error.ToString());

            // isInitialized stays false, so Buy and RestoreProducts keep refusing until a later
            // Initialize succeeds.
            onInitialized(false);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // definition.id is the catalogue ID given to AddProduct, so it finds the catalogue
            // item directly.
            string shortName = e.purchasedProduct.definition.id;
            ModelItem_Product item = ModelHost_Products.instance.GetItem(shortName);

            ShadowDebug.Log("Service_Unity::ProcessPurchase " + shortName + " transactionID:" + e.purchasedProduct.transactionID);

            if (item == null)
            {
                ShadowDebug.LogWarning("Service_Unity::ProcessPurchase unknown product:" + shortName);
                // Returning Complete even for an unknown product finishes the transaction, so the
                // store does not deliver it again.
                return PurchaseProcessingResult.Complete;
            }

            // Counts the purchase; for a non-consumable a counter above 0 means it is owned.
            item.sidCounter.IncValue();

            // The pack is reported by the catalogue item's name, not by the store ID read above.
            onPurchaseProcessingComplete(item.name, true);

            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A null product still raises the callback, with an empty name.
            string shortName = product != null ? product.definition.id : string.Empty;

            ShadowDebug.LogWarning("Service_Unity::OnPurchaseFailed " + shortName + " failureReason:" + failureReason.ToString());

            onPurchaseProcessingComplete(shortName, false);
        }
        #endregion

        /// <summary>
        /// Marks owned every non-consumable the store holds a receipt for.
        /// </summary>
        private void RestoreOwnedProducts()
        {
            foreach (Product product in _storeController.products.all)
            {
                // Consumables and products without a receipt are skipped; only non-consumables are
                // restored.
                if (product.definition.type != ProductType.NonConsumable || !product.hasReceipt)
                {
                    continue;
                }

                ModelItem_Product item = ModelHost_Products.instance.GetItem(product.definition.id);
                if (item != null)
                {
                    // Unlike ProcessPurchase, which calls IncValue, a restore uses MaxValue(1); by
                    // the counter rule there, any value above 0 marks the non-consumable as owned.
                    item.sidCounter.MaxValue(1);
                    ShadowDebug.Log("Service_Unity::RestoreProducts " + item.name);
                }
            }
        }

        private static ProductType GetProductType(ModelItem_Product product)
        {
            ProductType type;
            // The type text must spell a ProductType name exactly, such as "NonConsumable" or
            // "Subscription"; anything else, null included, is registered as Consumable with a
            // warning.
            if (!Enum.TryParse(product.type, out type))
            {
                ShadowDebug.LogWarning("Service_Unity::Initialize " + product.ID + " unknown type:" + product.type);
                type = ProductType.Consumable;
            }
            return type;
        }
    }
}
