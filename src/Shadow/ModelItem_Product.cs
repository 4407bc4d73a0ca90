/*
 * Models one in-app purchase product. FromJSON reads the type and icon, builds the store id from
 * the app identifier and the lowercased name, and registers a stored purchase counter.
 * InitializeProduct later fills the display texts from store metadata and then raises
 * onInitialized. FromJSON must run before purchased is read, since purchased uses the counter it
 * registers.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.Purchasing;

namespace LorvoTix.Shadow
{
    public class ModelItem_Product : ModelItem<ModelItem_Product>
    {
        /// <summary>
        /// Assigned only in FromJSON, so it is null until then.
        /// </summary>
        public ShadowPrefs.FieldInt sidCounter;       
        private string _headerText;
        private string _descriptionText;
        /// <summary>
        /// Starts as an empty delegate so InitializeProduct can call it without a null check.
        /// </summary>
        public System.Action onInitialized = () => { };
		public enum Prefs
		{
            Counter,
		}
		public ModelItem_Product()
        {
        }       
        public override void FromJSON(ShadowJSON jo)
        {
            base.FromJSON(jo);

            type = jo["Type"].str;
            // For example, identifier "com.studio.game" and name "Gems" give
            // "com.studio.game.gems".
            commonStoreID =  Application.identifier+"."+ name.ToLower();
            spriteIconName = jo["Icon"].str;

            // The enum value formats as its name, so a product named "Gems" gets the key
            // "Product_Gems.Counter".
            sidCounter = ShadowPrefs.FieldInt.Register("Product_" + name + "." + Prefs.Counter, 0,
            ShadowPrefs.Field.ChangeType.Max, false);
        }

        /// <summary>
        /// IAP platform id
        /// </summary>
        public string commonStoreID
        {
            get;
            protected set;
        }

        /// <summary>
        /// IAP type
        /// Consumable, NonConsumable
        /// </summary>
        public string type
        {
            get;
            protected set;
        }
        /// <summary>
        /// Product icon sprite name for atlas
        /// </summary>
        public string spriteIconName
        {
            get;
            protected set;
        }

        public bool purchased
        {
            get
            {
                // A consumable never reports purchased, whatever its counter holds.
                return sidCounter.value > 0 && type == "NonConsumable";
            }
        }

        /// <summary>
        /// Name for product.
        /// </summary>
        public string headerText
        {
            get
            {
                return _headerText;
            }
            set
            {
                _headerText = value;
            }
        }
        /// <summary>
        /// Description for product.
        /// </summary>
        public string descriptionText
        {
            get
            {
                return _descriptionText;
            }
            set
            {
                _descriptionText = value;
            }
        }

        public void InitializeProduct(Product product)
        {
            headerText = product.metadata.localizedTitle;
            // The localized price and currency code are appended on a new line after the store
            // description.
            descriptionText = product.metadata.localizedDescription + "\n" + product.metadata.localizedPrice + " " + product.metadata.isoCurrencyCode;
            // Raised after both texts are set, so subscribers see the final values.
            onInitialized();
        }    
    }
}
